-- Registrations of label availability (FrmLabelAvailabilityMaster): one a document number.
create table WMS_LabelAvailabilityMaster (ID text primary key, Number text not null, CreateUser text, CreateDate text);
