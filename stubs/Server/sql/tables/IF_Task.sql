-- What is sent to the AGV and WCS interfaces (System AGV or WCS): the task type, the order and (for order lines) the part.
create table IF_Task (ID text primary key, System text not null, TaskType text, OrderNumber text not null, Part_Code text, CreateUser text, CreateDate text);
