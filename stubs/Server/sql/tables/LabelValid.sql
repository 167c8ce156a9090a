-- Checks of an internal label (Label_ID) against a customer's label (ScanText), by site and partner.
create table LabelValid (ID text primary key, Site_ID text, Partner_ID text, Label_ID text, ScanText text, IsSuccessed BIT not null default 0,
    Msg text, UpdateUser text, UpdateTime text);
