-- An executive order's process steps: the step's process, whether its products are checked (工序检验), how its tickets report; no step
-- carries its quantity down (贯通) here.
create table MES_ExecutiveOrderRouting (ID text primary key, MID text not null references MES_ExecutiveOrder(ID), ProcessStep integer not null,
    ProcessStepCode text, ProcessStepName text, ProcessType text, IsProcessCheck BIT not null default 0, ReportWorkMethod text,
    IsCarryDown BIT as (0));
