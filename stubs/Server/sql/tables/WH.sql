create table WH (ID text primary key, Code text not null, Name text, Site_ID text);
