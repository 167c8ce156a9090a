create table FormatHeader (ID text primary key, Code text not null unique, Name text, PrintType text, PrintQty integer not null default 1, IsDefault BIT not null default 0);
