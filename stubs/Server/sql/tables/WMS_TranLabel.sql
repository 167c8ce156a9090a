-- The labels of a document: from where (site, location, lot) to where, on which pallet; Status as the document's.
create table WMS_TranLabel (Number text not null, FuncType text not null, Line integer, LabelID text not null, PartCode text, Qty real not null,
    FromSiteCode text, FromLocation text, FromLot text, FromRef text, ToSiteCode text, ToLocation text, ToLot text, ToRef text,
    PalletCode text, Req text, Remark text, Status text not null, CreateUser text, CreateDate text, UpdateUser text, UpdateDate text,
    primary key (Number, FuncType, LabelID));
