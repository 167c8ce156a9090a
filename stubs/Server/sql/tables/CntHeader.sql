create table CntHeader (ID text primary key, Number text not null unique, Site_ID text not null, Remark text, CreateUser text, CreateDate text);
