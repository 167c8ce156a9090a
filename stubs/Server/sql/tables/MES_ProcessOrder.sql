-- A work station's (or a production line's: WorkStationCode holds the line's code) shift (开班): opened on a day and shift with its first staff member on, closed (Close) when its last one goes off.
create table MES_ProcessOrder (ID text primary key, WorkStationCode text not null, ShiftCode text, ProcessDate text, ProcessOrderType text not null,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
