-- A label with its users' names (the label page).
create view VW_WMS_Label_RP as select v.*, v.UM as UnitName, cu.Name as CreateUserName, uu.Name as UpdateUserName
    from VW_WMS_Label v left join SYS_Users cu on cu.Code = v.CreateUser left join SYS_Users uu on uu.Code = v.UpdateUser;
