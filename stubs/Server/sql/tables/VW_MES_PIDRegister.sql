create view VW_MES_PIDRegister as select r.*, p.Name as PartName, cu.Name as CreateUserName, uu.Name as UpdateUserName
    from MES_PIDRegister r left join Part p on p.Code = r.PartCode left join SYS_Users cu on cu.Code = r.CreateUser left join SYS_Users uu on uu.Code = r.UpdateUser;
