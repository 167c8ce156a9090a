-- Labels: one a box of a part, Qty of it; Number: the document that made it, FuncType its movement type; LabelStatus_ID: its LabelStatus.
-- 005: Packlabel_ID the pallet it is on, Line, Remark, LabelCSInfo (the split or merge it came from), LabelSource, Customer_Code.
create table Label (ID text primary key, Code text not null unique, Number text, FuncType text, Site_ID text, Part_ID text, Loc_ID text,
    Qty real not null default 0, SNP real, Lot text, Ref text, EffDate text, Supplier_Code text, LabelStatus_ID text,
    CreateUser text, CreateDate text, UpdateUser text, UpdateTime text,
    Packlabel_ID text, Line text, Remark text, LabelCSInfo text, LabelSource text, Customer_Code text);
