-- Trace labels (PID, one a piece) packed into a box: the work order line, the box label (Label_ID, once it is printed or scanned),
-- Status Open (in the box being packed) or Close (packed), Type On-Line (box printed after packing) or Off-Line (box label scanned first).
create table PIDLabel (ID text primary key, PID text not null, OrderDetail_ID text, Label_ID text, Status text not null collate nocase,
    Type text not null collate nocase, CreateUser text, CreateDate text, UpdateUser text, UpdateTime text);
