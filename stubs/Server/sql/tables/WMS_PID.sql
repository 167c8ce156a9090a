-- Inspected pieces (PID) of a work order waiting to be packed; Number: the box (WMS_PrintMaster) once packed,
-- Status New (not packed), Open (in the box being filled) or Close (box done).
create table WMS_PID (PID text primary key, ExecutiveOrderNumber text not null, SiteCode text, PartCode text, Number text,
    Status text not null default 'New', UpdateUser text, UpdateDate text);
