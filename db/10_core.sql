-- Core tables of the blood bank, in their plainest form (PostgreSQL stand-in for the product's database).
-- Other files add their own columns and tables after this one (db/*.sql load in name order).
--
-- Row versions: a bytea column "rowversion" that every update bumps (trigger bumprowversion, values from one
-- sequence, 8 bytes like the product's timestamp columns). Updates that take a row version compare it first.

create schema if not exists dbo;

create sequence rowversionseq;

create function bumprowversion() returns trigger language plpgsql as $$
begin
  new.rowversion := int8send(nextval('rowversionseq'));
  return new;
end $$;

create table division (
  divisioncode varchar primary key,
  divisionname varchar not null,
  servicetypeindicator boolean not null default true
);

create table vbecsuser (
  vbecsuserid varchar primary key,
  username varchar not null,
  useremail varchar,
  divisioncode varchar,
  userroleid int not null default 1,
  userduz varchar
);

create table patient (
  patientguid uuid primary key,
  patientlastname varchar,
  patientfirstname varchar,
  rowversion bytea not null default int8send(nextval('rowversionseq'))
);

create table patientspecimen (
  patientspecimenguid uuid primary key,
  patientguid uuid,
  specimenuid varchar not null,
  divisioncode varchar not null,
  rowversion bytea not null default int8send(nextval('rowversionseq'))
);

create table orderabletest (
  orderabletestid int primary key,
  orderabletestname varchar not null
);

-- taskstatuscode: one letter per renrelio.vbecs.Common.TaskStatus (Utility.GetTaskStatusCodeFromEnum).
create table orderedtest (
  orderedtestguid uuid primary key,
  patientspecimenguid uuid,
  orderabletestid int,
  taskstatuscode varchar,
  divisioncode varchar not null,
  lastupdateuser varchar,
  lastupdatefunctionid int,
  rowversion bytea not null default int8send(nextval('rowversionseq'))
);

create table orderedcomponent (
  orderedcomponentguid uuid primary key,
  patientspecimenguid uuid,
  divisioncode varchar not null,
  rowversion bytea not null default int8send(nextval('rowversionseq'))
);

create table producttype (producttypecode varchar primary key, producttypetext varchar not null);
create table bloodproduct (bloodproductguid uuid primary key, productcode varchar not null, productshortname varchar not null,
  producttypecode varchar not null references producttype);

create table bloodunit (
  bloodunitguid uuid primary key,
  eyereadableunitid varchar not null,
  aborh varchar,
  productcode varchar,
  unitexpirationdate timestamp,
  divisioncode varchar not null,
  bloodproductguid uuid references bloodproduct,
  barcodetype varchar,
  donationtypecode varchar,
  unitdivisionid varchar,
  localsupplierguid uuid,
  rowversion bytea not null default int8send(nextval('rowversionseq'))
);

-- A unit assigned (crossmatched) to a component order, or to an ordered (repeat) crossmatch test.
create table orderedunit (
  orderedunitguid uuid primary key,
  bloodunitguid uuid not null,
  orderedcomponentguid uuid,
  orderedtestguid uuid,
  divisioncode varchar not null,
  rowversion bytea not null default int8send(nextval('rowversionseq'))
);

-- An application record lock: a user holds the record whose guid is lockedrecordguid.
create table lock (
  lockguid uuid primary key,
  lockedrecordguid uuid not null,
  divisioncode varchar not null,
  vbecsuserid varchar,
  locksessionguid uuid,
  lockcreatetime timestamp not null default now()
);

create table bloodtesttype (
  bloodtesttypeid int primary key,
  bloodtesttypename varchar not null
);

-- Which blood test type an instrument result (panel, OBX.3 test name) is stored as; antigentesttypeid is the
-- second type some results also write (the antigen typing of a reagent result, the Rh part of an ABO/Rh).
-- A null orderabletestid fits every orderable test.
create table bloodtesttypemapping (
  bloodtestpanelname varchar not null,
  bloodtestname varchar not null,
  orderabletestid int,
  bloodtesttypeid int not null,
  antigentesttypeid int
);

-- Results from instruments waiting for a technologist's verification (written by the HL7 interface).
create table pendingspecimentest (
  pendingspecimentestid serial primary key,
  orderedtestguid uuid,
  patientspecimenguid uuid,
  bloodtesttypeid int not null,
  testdate timestamp,
  testtechid varchar,
  testresultid varchar,
  autoinstrumentname varchar,
  autoinstrumentcomments varchar,
  divisioncode varchar not null,
  pendingteststatusid int not null,
  specimenresultsetguid uuid,
  specimentestguid uuid,
  lastupdateuser varchar,
  lastupdatedate timestamp not null default now(),
  lastupdatefunctionid int,
  rowversion bytea not null default int8send(nextval('rowversionseq'))
);

create table pendingbloodunittest (
  pendingbloodunittestid serial primary key,
  bloodunittestguid uuid,
  bloodunitguid uuid,
  bloodtesttypeid int not null,
  bloodunitid varchar not null,
  testdate timestamp,
  testtechid varchar,
  testresultid varchar,
  autoinstrumentcomments varchar,
  orderedtestguid uuid,
  orderedcomponentguid uuid,
  autoinstrumentname varchar,
  divisioncode varchar not null,
  pendingteststatusid int not null,
  unitresultsetguid uuid,
  orderedunitguid uuid,
  lastupdateuser varchar,
  lastupdatedate timestamp not null default now(),
  lastupdatefunctionid int,
  rowversion bytea not null default int8send(nextval('rowversionseq'))
);

create trigger bumprowversion before update on patient for each row execute function bumprowversion();
create trigger bumprowversion before update on patientspecimen for each row execute function bumprowversion();
create trigger bumprowversion before update on orderedtest for each row execute function bumprowversion();
create trigger bumprowversion before update on orderedcomponent for each row execute function bumprowversion();
create trigger bumprowversion before update on bloodunit for each row execute function bumprowversion();
create trigger bumprowversion before update on orderedunit for each row execute function bumprowversion();
create trigger bumprowversion before update on pendingspecimentest for each row execute function bumprowversion();
create trigger bumprowversion before update on pendingbloodunittest for each row execute function bumprowversion();
