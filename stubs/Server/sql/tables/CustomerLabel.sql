-- The labels customers registered (their code), by site; Part_Code: the part the label is for.
create table CustomerLabel (ID text primary key, Code text not null, Site_ID text not null, Customer_ID text not null, Part_Code text, UpdateTime text);
