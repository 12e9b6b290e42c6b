-- TorteTia: the tables that the transfer reads and writes, on the branch and on HQ alike.
create table t_Log (
    FDate datetime,
    FType int,
    FDescription text,
    FComputer text
);

create table t_Task_Detail (
    FType int,
    FID int,
    FDetailID int,
    FSQL text,
    FSourceSelect text,
    FSourceTable text,
    FSourceWhere text,
    FTargetSelect text,
    FTargetTable text,
    FTargetWhere text,
    FUpdateMode text,
    FSourceKey text,
    FTargetKey text,
    FCustom1 text,
    FCustom2 text,
    FCustom3 text,
    FCustom4 text,
    FCustom5 text
);

create table t_SubTask_Detail (
    FType int,
    FID int,
    FDetailID int,
    FSQL text,
    FSourceSelect text,
    FSourceTable text,
    FSourceWhere text,
    FTargetSelect text,
    FTargetTable text,
    FTargetWhere text,
    FUpdateMode text,
    FSourceKey text,
    FTargetKey text,
    FCustom1 text,
    FCustom2 text,
    FCustom3 text,
    FCustom4 text,
    FCustom5 text
);
