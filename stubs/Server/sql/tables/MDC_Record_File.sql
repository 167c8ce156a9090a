create table MDC_Record_File (ID text primary key, RecordID text not null, FileID text not null references MDC_FileLists(ID));
