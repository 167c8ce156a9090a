-- Pallet and package kinds: colour, material, property.
create table Pack (ID text primary key, Code text not null unique, Name text, Color text, Material text, Property text);
