-- Files kept for records (drawings of a routing step: MDC_Record_File links them): the file is <data>/files/<FilePath>/<FileName>.
create table MDC_FileLists (ID text primary key, FileName text not null, IsPhysicalPath BIT not null default 0, FilePath text);
