-- Inventory states; a label status (list box LabelStatus, Parameter) counts as stock when its state's IsStock is 1.
create table MDC_InventoryStatus (InventoryStatusCode text primary key, InventoryStatusName text not null, IsStock BIT not null default 0);
