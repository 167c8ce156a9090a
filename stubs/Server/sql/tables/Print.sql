-- The labels a split or merge makes (PrintLabel: Label_ID empty GUID until the label is made), by transfer.
create table Print (ID text primary key, Number text not null, MoveType_ID text, Effdate text, Part_ID text, Qty real, SNP real, Lot text,
    Ref text, Remark text, IsEnable BIT not null default 1, UpdateTime text, UpdateUser text);
