-- Label statuses (Code '99': voided); IsStocked: the label is in stock.
create table LabelStatus (ID text primary key, Code text not null unique, Name text, IsStocked BIT not null default 0);
