create table WMS_LabelAvailabilityDetailHistory (ID text primary key, Number text, LabelID text, PartCode text, PartName text,
    Lot text, Day integer, Remark text, UpdateUser text, UpdateDate text);
