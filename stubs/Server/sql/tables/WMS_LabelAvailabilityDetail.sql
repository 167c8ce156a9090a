-- A label registered as usable for Day days from CreateDate.
create table WMS_LabelAvailabilityDetail (ID text primary key, MID text not null, LabelID text not null, Day integer, Remark text,
    CreateUser text, CreateDate text);
