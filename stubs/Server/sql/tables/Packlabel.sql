-- Pallets and packages (a label on a pallet has its Packlabel_ID): code, where it stands, its kind.
create table Packlabel (ID text primary key, Code text not null unique, Loc_ID text, Pack_ID text);
