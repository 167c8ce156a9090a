-- Files kept on the server for a record (ColumnID): the file is <data>/files/<BusinessType>/<FileName>.
create table MDC_FileList (ID text primary key, ColumnID text not null, FileName text not null, BusinessType text not null);
