-- The stored procedures of the HL7 instrument interface (part 002) and of LockManager, as PostgreSQL functions
-- (renrelio.vbecs.DAL.StoredProcedure calls them with named arguments; result columns are the names the callers
-- read), and the reference data they map instrument results with.

create function spHL7GetPendingBloodUnitTest(BloodUnitId varchar, DivisionCode varchar, PendingTestStatusId int, BloodTestTypeId int)
returns table ("PendingBloodUnitTestId" int) language sql as $$
  select p.pendingbloodunittestid from pendingbloodunittest p
  where p.bloodunitid = $1 and p.divisioncode = $2 and p.pendingteststatusid = $3 and p.bloodtesttypeid = $4
$$;

create function spHL7GetPendingSpecimenTest(SpecimenUid varchar, DivisionCode varchar, PendingTestStatusId int, BloodTestTypeId int)
returns table ("PendingSpecimenTestId" int) language sql as $$
  select p.pendingspecimentestid from pendingspecimentest p join patientspecimen s on s.patientspecimenguid = p.patientspecimenguid
  where s.specimenuid = $1 and p.divisioncode = $2 and p.pendingteststatusid = $3 and p.bloodtesttypeid = $4
$$;

create function dbo.spGetBloodUnitsByUnitId(unitId varchar, divisioncode varchar)
returns table ("BloodUnitGuid" uuid, "EyeReadableUnitId" varchar, "DivisionCode" varchar, "RowVersion" bytea) language sql as $$
  select b.bloodunitguid, b.eyereadableunitid, b.divisioncode, b.rowversion from bloodunit b
  where b.eyereadableunitid = $1 and b.divisioncode = $2
$$;

-- The ordered tests on the specimen whose orderable test the panel maps; with a test name, only those mapping it.
create function spHL7GetOrderedTestBySpecimenUIDAndTestName(SpecimenUid varchar, TestPanelName varchar, divisioncode varchar, BloodTestName varchar = null)
returns table ("OrderedTestGuid" uuid, "PatientSpecimenGuid" uuid, "RowVersion" bytea, "OrderableTestId" int, "OrderableTestName" varchar, "TaskStatusCode" varchar)
language sql as $$
  select t.orderedtestguid, t.patientspecimenguid, t.rowversion, t.orderabletestid, o.orderabletestname, t.taskstatuscode
  from orderedtest t join patientspecimen s on s.patientspecimenguid = t.patientspecimenguid
  join orderabletest o on o.orderabletestid = t.orderabletestid
  where s.specimenuid = $1 and s.divisioncode = $3
    and exists (select 1 from bloodtesttypemapping m where m.bloodtestpanelname = $2 and m.orderabletestid = t.orderabletestid and ($4 is null or m.bloodtestname = $4))
$$;

-- The crossmatches of the unit for the specimen: units assigned to a component order or to an ordered crossmatch test.
create function spHL7GetXMBySpecimenUIDAndUnitID(SpecimenUid varchar, eyeReadableUnitId varchar, divisioncode varchar)
returns table ("BloodUnitGuid" uuid, "OrderedTestGuid" uuid, "OrderedComponentGuid" uuid, "OrderableTestId" int, "OrderedUnitGuid" uuid, "PatientSpecimenGuid" uuid, "RowVersion" bytea)
language sql as $$
  select u.bloodunitguid, u.orderedtestguid, u.orderedcomponentguid, t.orderabletestid, u.orderedunitguid, s.patientspecimenguid, t.rowversion
  from orderedunit u join bloodunit b on b.bloodunitguid = u.bloodunitguid
  left join orderedtest t on t.orderedtestguid = u.orderedtestguid
  left join orderedcomponent c on c.orderedcomponentguid = u.orderedcomponentguid
  join patientspecimen s on s.patientspecimenguid = coalesce(t.patientspecimenguid, c.patientspecimenguid)
  where s.specimenuid = $1 and b.eyereadableunitid = $2 and u.divisioncode = $3
$$;

-- Instruments send the start of a user id: every user whose id begins with it (all users are searched here).
create function spHL7GetVbecsUserWithVariableLengthID(vbecsuserid varchar, searchallusers boolean)
returns table ("VbecsUserId" varchar, "UserName" varchar, "UserEmail" varchar) language sql as $$
  select u.vbecsuserid, u.username, u.useremail from vbecsuser u where left(u.vbecsuserid, length($1)) = $1 order by u.vbecsuserid
$$;

create function spHL7GetBloodTestTypeMapping(BloodTestPanelName varchar, BloodTestName varchar, OrderableTestId int)
returns table ("BloodTestTypeId" int, "AntigenTestTypeId" int) language sql as $$
  select m.bloodtesttypeid, m.antigentesttypeid from bloodtesttypemapping m
  where m.bloodtestpanelname = $1 and m.bloodtestname = $2 and ($3 is null or m.orderabletestid is null or m.orderabletestid = $3)
  order by m.orderabletestid is null
$$;

create function dbo.spHL7InsertPendingBloodUnitTest(BloodUnitTestGuid uuid, BloodUnitGuid uuid, BloodTestTypeId int, BloodUnitId varchar,
  TestDate timestamp, TestTechId varchar, TestResultId varchar, AutoInstrumentComments varchar, OrderedTestGuid uuid, OrderedComponentGuid uuid,
  AutoInstrumentName varchar, DivisionCode varchar, PendingTestStatusId int, UnitResultSetGuid uuid, OrderedUnitGuid uuid, LastUpdateUser varchar,
  LastUpdateFunctionId int)
returns void language sql as $$
  insert into pendingbloodunittest (bloodunittestguid, bloodunitguid, bloodtesttypeid, bloodunitid, testdate, testtechid, testresultid,
    autoinstrumentcomments, orderedtestguid, orderedcomponentguid, autoinstrumentname, divisioncode, pendingteststatusid, unitresultsetguid,
    orderedunitguid, lastupdateuser, lastupdatefunctionid)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17)
$$;

create function dbo.spHL7InsertPendingSpecimenTest(OrderedTestGuid uuid, PatientSpecimenGuid uuid, BloodTestTypeId int, TestDate timestamp,
  TestTechId varchar, TestResultId varchar, AutoInstrumentName varchar, AutoInstrumentComments varchar, DivisionCode varchar,
  PendingTestStatusId int, SpecimenResultSetGuid uuid, LastUpdateUser varchar, LastUpdateFunctionId int)
returns void language sql as $$
  insert into pendingspecimentest (orderedtestguid, patientspecimenguid, bloodtesttypeid, testdate, testtechid, testresultid, autoinstrumentname,
    autoinstrumentcomments, divisioncode, pendingteststatusid, specimenresultsetguid, lastupdateuser, lastupdatefunctionid)
  values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13)
$$;

-- Optimistic: the row is updated only if it still has the row version the caller read; otherwise it fails.
create function dbo.spUpdateOrderedTestTaskStatus(OrderedTestGuid uuid, RowVersion bytea, TaskStatusCode varchar, LastUpdateUser varchar, LastUpdateFunctionId int)
returns void language plpgsql as $$
begin
  update orderedtest t set taskstatuscode = $3, lastupdateuser = $4, lastupdatefunctionid = $5
  where t.orderedtestguid = $1 and t.rowversion = $2;
  if not found then
    raise exception 'Row version violation: ordered test % was changed or removed by another user', $1;
  end if;
end $$;

-- LockManager: the locks held on a blood unit (by guid, or any unit with that id) or on the ordered unit.
create function spGetPendingBloodUnitTestLocks(BloodUnitGuid uuid, BloodUnitId varchar, OrderedUnitGuid uuid, DivisionCode varchar)
returns table ("LockGuid" uuid, "VbecsUserId" varchar) language sql as $$
  select l.lockguid, l.vbecsuserid from lock l
  where l.divisioncode = $4 and (l.lockedrecordguid in ($1, $3)
    or l.lockedrecordguid in (select b.bloodunitguid from bloodunit b where b.eyereadableunitid = $2 and b.divisioncode = $4))
$$;

-- LockManager: the locks held on a patient specimen or on any ordered test of a comma-separated list of guids.
create function spGetPendingSpecimenTestLocks(PatientSpecimenGuid uuid, OrderedTestGuidList varchar, DivisionCode varchar)
returns table ("LockGuid" uuid, "VbecsUserId" varchar) language sql as $$
  select l.lockguid, l.vbecsuserid from lock l
  where l.divisioncode = $3 and (l.lockedrecordguid = $1 or l.lockedrecordguid::text = any (string_to_array($2, ',')))
$$;

-- Reference data: blood test types, orderable tests, and how each instrument panel's OBX.3 test names map to them.
insert into bloodtesttype (bloodtesttypeid, bloodtesttypename) values
  (1, 'Anti-A'), (2, 'Anti-B'), (3, 'Anti-D'), (4, 'ABO Interpretation'), (5, 'Rh Interpretation'), (6, 'Screening Cell 1'),
  (7, 'Screening Cell 2'), (8, 'Antibody Screen Interpretation'), (9, 'DAT Polyspecific'), (10, 'DAT Interpretation'), (11, 'Anti-K'),
  (12, 'K Antigen Typing'), (13, 'Anti-E'), (14, 'E Antigen Typing'), (15, 'Immediate Spin'), (16, 'AHG'), (17, 'AHG Interpretation'),
  (18, 'Immediate Spin Interpretation'), (19, 'Crossmatch Interpretation');

insert into orderabletest (orderabletestid, orderabletestname) values
  (1, 'ABO/Rh'), (2, 'Antibody Screen'), (3, 'DAT'), (4, 'Anti-K Typing'), (5, 'Anti-E Typing'), (6, 'Type and Crossmatch'), (9, 'Crossmatch');

insert into bloodtesttypemapping (bloodtestpanelname, bloodtestname, orderabletestid, bloodtesttypeid, antigentesttypeid) values
  ('ABORh', 'AntiA', 1, 1, null), ('ABORh', 'AntiB', 1, 2, null), ('ABORh', 'AntiD', 1, 3, null), ('ABORh', 'ABORhInterp', 1, 4, 5),
  ('ABS', 'SC1', 2, 6, null), ('ABS', 'SC2', 2, 7, null), ('ABS', 'ABSInterp', 2, 8, null),
  ('DAT', 'DATPoly', 3, 9, null), ('DAT', 'DATInterp', 3, 10, null),
  ('AntigenTyping', 'AntiK', 4, 11, null), ('AntigenTyping', 'AntiE', 5, 13, null),
  ('XMANY', 'AntiD1', 6, 3, null), ('XMANY', 'AntiD2', 6, 3, null), ('XMANY', 'AntiD', 6, 3, null),
  ('XMMF1ABO', 'AntiD1', 6, 3, null), ('XMMF1ABO', 'AntiD2', 6, 3, null), ('XMMF1ABO', 'AntiD', 6, 3, null),
  ('XMMF1ABO', 'AntiA', 6, 1, null), ('XMMF1ABO', 'AntiB', 6, 2, null),
  ('BldUnitAbo1', 'AntiA', null, 1, null), ('BldUnitAbo1', 'AntiB', null, 2, null), ('BldUnitAbo1', 'ABOInterp', null, 4, null),
  ('BldUnitAntiD', 'AntiD', null, 3, null), ('BldUnitAntiD', 'RhInterp', null, 5, null),
  ('Bld2ndAntibody', 'AntiK', null, 11, 12), ('Bld2ndAntibody', 'AntiE', null, 13, 14),
  ('T4LE6', 'IS', null, 15, null), ('T4LE6', 'AHG', null, 16, null), ('T4LE6', 'AHGInterp', null, 17, null),
  ('T4LE6', 'ISInterp', null, 18, null), ('T4LE6', 'XMInterp', null, 19, null);
