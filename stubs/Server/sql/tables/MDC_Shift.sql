-- The shifts (班次) of a site and their hours (a night shift ends the next day: EndTime before BeginTime).
create table MDC_Shift (ShiftID integer primary key, ShiftCode text not null, ShiftName text not null, SiteCode text not null, BeginTime text not null,
    EndTime text not null, IsDelete BIT not null default 0);
