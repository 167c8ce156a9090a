-- 007 MRO: patrol (巡检) and maintenance (保养) tasks; TaskType is the screens' TableKey (Patrol, Maintain).
create table MRO_Task (ID text primary key, TaskType text not null, Number text not null unique, PatrolPlanNumber text, SiteCode text not null,
    PlanBeginDate text, PlanEndDate text, Remark text, IsDelete BIT not null default 0, CreateUser text, CreateDate text);
