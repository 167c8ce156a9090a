create table FormatDetail (FormatHeader_ID text not null, Line integer not null, Type integer not null default 1, Content text, ShowFormat text, PrintType text not null);
