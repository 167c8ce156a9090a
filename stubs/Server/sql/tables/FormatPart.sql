create table FormatPart (FormatHeader_ID text not null, PartCode text not null);
