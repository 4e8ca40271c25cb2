-- The automated-testing review screens (part 004): what they read from and write to the pending-test tables the
-- HL7 interface fills (issue 9).

alter table pendingspecimentest add column if not exists reviewcomment varchar;
alter table pendingbloodunittest add column if not exists reviewcomment varchar;
alter table patient add column if not exists displaypatientid varchar, add column if not exists dateofbirth date,
  add column if not exists sexcode varchar, add column if not exists aborh varchar;

-- The ward and room a patient is in now.
create table patientlocation (
  patientguid uuid primary key,
  locationname varchar not null,
  roombed varchar
);

-- The blood test types that count workload in a division, and the workload counted when a result is accepted.
create table workloadprocess (
  bloodtesttypeid int not null,
  divisioncode varchar not null
);

create table workloadevent (
  workloadeventid serial primary key,
  bloodtesttypeid int not null,
  divisioncode varchar not null,
  lastupdateuser varchar,
  eventdate timestamp not null default now()
);

-- Exceptions the reviewer overrode with a comment when accepting a result.
create table reviewexception (
  reviewexceptionid serial primary key,
  pendingtestid int not null,
  bloodunittest boolean not null,
  exceptiontext varchar not null,
  overridecomment varchar not null,
  lastupdateuser varchar,
  lastupdatedate timestamp not null default now()
);

-- The panel and OBX.3 name an instrument result was mapped from (by its blood test type and orderable test).
create function reviewtestmapping(bloodtesttypeid int, orderabletestid int)
returns table ("BloodTestPanelName" varchar, "BloodTestName" varchar) language sql as $$
  select m.bloodtestpanelname, m.bloodtestname from bloodtesttypemapping m
  where (m.bloodtesttypeid = $1 or m.antigentesttypeid = $1) and (m.orderabletestid = $2 or m.orderabletestid is null)
  order by m.orderabletestid is null, m.bloodtesttypeid <> $1 limit 1
$$;

create view reviewbloodunit as
  select b.bloodunitguid as "BloodUnitGuid", b.bloodunitguid as "BloodUnitStatusGuid", b.eyereadableunitid as "EyeReadableUnitId",
    b.productcode as "ProductCode", b.aborh as "AboRh", b.unitexpirationdate as "UnitExpirationDate", b.divisioncode
  from bloodunit b;

-- One row per patient specimen of the division with a pending result in this status: a specimen test, or a
-- crossmatch of a unit assigned to the specimen's orders.
create function getpatientswithpendingspecimentests(divisioncode varchar, pendingteststatusid int)
returns table ("PatientSpecimenGuid" uuid, "SpecimenUid" varchar, "PatientGuid" uuid, "PatientLastName" varchar,
  "PatientFirstName" varchar, "DisplayPatientId" varchar, "DateOfBirth" date, "SexCode" varchar, "AboRh" varchar)
language sql as $$
  select s.patientspecimenguid, s.specimenuid, p.patientguid, p.patientlastname, p.patientfirstname, p.displaypatientid,
    p.dateofbirth, p.sexcode, p.aborh
  from patientspecimen s join patient p on p.patientguid = s.patientguid
  where s.divisioncode = $1 and (
    exists (select 1 from pendingspecimentest t where t.patientspecimenguid = s.patientspecimenguid and t.divisioncode = $1 and t.pendingteststatusid = $2)
    or exists (select 1 from pendingbloodunittest u left join orderedtest o on o.orderedtestguid = u.orderedtestguid
      left join orderedcomponent c on c.orderedcomponentguid = u.orderedcomponentguid
      where coalesce(o.patientspecimenguid, c.patientspecimenguid) = s.patientspecimenguid and u.divisioncode = $1 and u.pendingteststatusid = $2))
$$;

create function getpendingspecimentests(patientspecimenguid uuid, pendingteststatusid int)
returns table ("PendingTestId" int, "RowVersion" bytea, "ResultSetGuid" uuid, "OrderedTestGuid" uuid, "BloodTestTypeId" int,
  "BloodTestTypeName" varchar, "BloodTestPanelName" varchar, "BloodTestName" varchar, "TestResultId" varchar, "TestDate" timestamp,
  "SpecimenUid" varchar)
language sql as $$
  select t.pendingspecimentestid, t.rowversion, t.specimenresultsetguid, t.orderedtestguid, t.bloodtesttypeid, y.bloodtesttypename,
    m."BloodTestPanelName", m."BloodTestName", t.testresultid, t.testdate, s.specimenuid
  from pendingspecimentest t join patientspecimen s on s.patientspecimenguid = t.patientspecimenguid
  join bloodtesttype y on y.bloodtesttypeid = t.bloodtesttypeid
  left join orderedtest o on o.orderedtestguid = t.orderedtestguid
  left join lateral reviewtestmapping(t.bloodtesttypeid, o.orderabletestid) m on true
  where t.patientspecimenguid = $1 and t.pendingteststatusid = $2
  order by t.testdate, t.pendingspecimentestid
$$;

-- The division's pending unit results: with a patient specimen, the crossmatches for it; without, the unit tests
-- that belong to no order.
create function getpendingbloodunittests(divisioncode varchar, pendingteststatusid int, patientspecimenguid uuid)
returns table ("PendingTestId" int, "RowVersion" bytea, "ResultSetGuid" uuid, "OrderedTestGuid" uuid, "BloodTestTypeId" int,
  "BloodTestTypeName" varchar, "BloodTestPanelName" varchar, "BloodTestName" varchar, "TestResultId" varchar, "TestDate" timestamp,
  "SpecimenUid" varchar, "BloodUnitId" varchar,
  "OrderedUnitGuid" uuid, "BloodUnitGuid" uuid, "BloodUnitStatusGuid" uuid, "EyeReadableUnitId" varchar, "ProductCode" varchar,
  "AboRh" varchar, "UnitExpirationDate" timestamp)
language sql as $$
  select u.pendingbloodunittestid, u.rowversion, u.unitresultsetguid, u.orderedtestguid, u.bloodtesttypeid, y.bloodtesttypename,
    m."BloodTestPanelName", m."BloodTestName", u.testresultid, u.testdate, s.specimenuid, u.bloodunitid, u.orderedunitguid,
    b."BloodUnitGuid", b."BloodUnitStatusGuid", b."EyeReadableUnitId", b."ProductCode", b."AboRh", b."UnitExpirationDate"
  from pendingbloodunittest u join bloodtesttype y on y.bloodtesttypeid = u.bloodtesttypeid
  left join orderedtest o on o.orderedtestguid = u.orderedtestguid
  left join orderedcomponent c on c.orderedcomponentguid = u.orderedcomponentguid
  left join patientspecimen s on s.patientspecimenguid = coalesce(o.patientspecimenguid, c.patientspecimenguid)
  left join reviewbloodunit b on b."BloodUnitGuid" = u.bloodunitguid
  left join lateral reviewtestmapping(u.bloodtesttypeid, o.orderabletestid) m on true
  where u.divisioncode = $1 and u.pendingteststatusid = $2
    and (s.patientspecimenguid = $3 or $3 is null and u.orderedtestguid is null and u.orderedcomponentguid is null)
  order by u.testdate, u.pendingbloodunittestid
$$;

-- The units of the division that carry this eye-readable id (one per product code); with a specimen uid, only those
-- assigned to an order of that specimen (orderedunit, through its ordered test or ordered component).
create function getreviewbloodunits(eyereadableunitid varchar, divisioncode varchar, specimenuid varchar = null)
returns setof reviewbloodunit language sql as $$
  select * from reviewbloodunit b where b."EyeReadableUnitId" = $1 and b.divisioncode = $2
    and ($3 is null or exists (select 1 from orderedunit u left join orderedtest t on t.orderedtestguid = u.orderedtestguid
      left join orderedcomponent c on c.orderedcomponentguid = u.orderedcomponentguid
      join patientspecimen s on s.patientspecimenguid = coalesce(t.patientspecimenguid, c.patientspecimenguid)
      where u.bloodunitguid = b."BloodUnitGuid" and s.specimenuid = $3 and s.divisioncode = $2))
  order by b."ProductCode"
$$;

create function getworkloadprocesses(divisioncode varchar)
returns table ("BloodTestTypeId" int) language sql as $$
  select w.bloodtesttypeid from workloadprocess w where w.divisioncode = $1
$$;

-- Accepts or rejects one pending result row read at this row version; an accepted result counts its workload.
create function reviewpendingtest(pendingtestid int, bloodunittest boolean, rowversion bytea, pendingteststatusid int, bloodunitguid uuid,
  reviewcomment varchar, divisioncode varchar, lastupdateuser varchar, accepted boolean)
returns void language plpgsql as $$
declare typeid int;
begin
  if bloodunittest then
    update pendingbloodunittest t set pendingteststatusid = $4, bloodunitguid = coalesce($5, t.bloodunitguid), reviewcomment = $6,
      lastupdateuser = $8, lastupdatedate = now()
    where t.pendingbloodunittestid = $1 and t.rowversion = $3 returning t.bloodtesttypeid into typeid;
  else
    update pendingspecimentest t set pendingteststatusid = $4, reviewcomment = $6, lastupdateuser = $8, lastupdatedate = now()
    where t.pendingspecimentestid = $1 and t.rowversion = $3 returning t.bloodtesttypeid into typeid;
  end if;
  if not found then
    raise exception 'row version violation on pending test %', $1 using errcode = 'VB001';
  end if;
  if accepted then
    insert into workloadevent (bloodtesttypeid, divisioncode, lastupdateuser)
    select typeid, $7, $8 where exists (select 1 from workloadprocess w where w.bloodtesttypeid = typeid and w.divisioncode = $7);
  end if;
end $$;

create function insertreviewexception(pendingtestid int, bloodunittest boolean, exceptiontext varchar, overridecomment varchar, lastupdateuser varchar)
returns void language sql as $$
  insert into reviewexception (pendingtestid, bloodunittest, exceptiontext, overridecomment, lastupdateuser) values ($1, $2, $3, $4, $5)
$$;

create function getcurrentpatientlocation(patientguid uuid)
returns table ("LocationName" varchar, "RoomBed" varchar) language sql as $$
  select l.locationname, l.roombed from patientlocation l where l.patientguid = $1
$$;

-- The ready-made override comments of the review's exceptions (UA: unit ABO/Rh discrepancy, XM: incompatible crossmatch).
insert into cannedcomment values
  ('6a2c0f0e-3b1d-4e8a-9c55-2f0d6b1a7a01', 'UA', 'Unit retyped; label confirmed', 1),
  ('6a2c0f0e-3b1d-4e8a-9c55-2f0d6b1a7a02', 'UA', 'Supplier notified', 2),
  ('6a2c0f0e-3b1d-4e8a-9c55-2f0d6b1a7b01', 'XM', 'Medical director approved', 1),
  ('6a2c0f0e-3b1d-4e8a-9c55-2f0d6b1a7b02', 'XM', 'Emergency release', 2);
