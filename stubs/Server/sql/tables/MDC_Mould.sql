-- Moulds kept as labels (LabelID): the model data FrmLabel shows on its model tab.
create table MDC_Mould (LabelID text primary key, Description text, Code text, MachineType text, GrossWeight text, Material text,
    Department text, MouldType text, Cavity text, ProjectQty text, DesignGroup text, InDate text);
