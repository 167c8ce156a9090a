-- Labels as the WMS screens name them (LabelID the code).
create table WMS_Label (LabelID text primary key, SiteCode text, LocationCode text, PartCode text, PartName text, Lot text, Qty real,
    LabelStatus text, CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
