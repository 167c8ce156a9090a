-- Staff of a site; UserID is the staff member's login code.
create table MDC_Staff (ID text primary key, StaffCode text not null, StaffName text not null, SiteCode text not null, DepartmentCode text,
    UserID text, IsDelete BIT not null default 0);
