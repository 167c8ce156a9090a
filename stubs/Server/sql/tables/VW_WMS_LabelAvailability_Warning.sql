-- The registered labels whose days are used up.
create view VW_WMS_LabelAvailability_Warning as select m.Number, d.LabelID, l.PartCode, l.PartName, l.Lot, d.Day, d.Remark, d.CreateUser,
    d.CreateDate, d.CreateUser as UpdateUser, d.CreateDate as UpdateDate
    from WMS_LabelAvailabilityDetail d join WMS_LabelAvailabilityMaster m on m.ID = d.MID left join WMS_Label l on l.LabelID = d.LabelID
    where julianday(getdate()) - julianday(d.CreateDate) >= d.Day;
