-- Inspections with the pass state of their trace record (InspectPass list box: 1 open, 2 passed, 3 locked).
create view VW_QCS_InspectMaster as select im.*, case tm.IsPass when '0' then '1' else tm.IsPass end as InspectPass
    from QCS_InspectMaster im left join QCS_TraceMaster tm on tm.ID = im.TraceMasterID;
