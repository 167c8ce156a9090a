-- The bins (Bin_ID, a Loc) of each planning group.
create table PlanGroupBin (PlanGroup_ID text not null, Bin_ID text not null, primary key (PlanGroup_ID, Bin_ID));
