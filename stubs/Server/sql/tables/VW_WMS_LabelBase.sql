-- The model data of a label that is a mould, as the model tab reads it (S1..S12).
create view VW_WMS_LabelBase as select LabelID, Description as S1, Code as S2, MachineType as S3, GrossWeight as S4, '' as S5,
    Material as S6, Department as S7, MouldType as S8, Cavity as S9, ProjectQty as S10, DesignGroup as S11, InDate as S12 from MDC_Mould;
