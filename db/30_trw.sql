-- Transfusion reaction workup (issue 6): the patient's transfusions, the workup and its steps, their lookups.
-- An update that meets another row version raises SQLSTATE VB001 (the BOL turns it into RowVersionException).

create table patienttransfusion (
  patienttransfusionguid uuid primary key,
  patientguid uuid not null,
  bloodunitguid uuid not null,
  transfusionstartdatetime timestamp,
  transfusionenddatetime timestamp,
  transfusionlocation varchar
);

-- One workup per TRW order; partialsaveid is the last step saved (PatientTransfusionPartialSaveId).
create table patienttransfusionreaction (
  patienttransfusionreactionguid uuid primary key,
  orderedtestguid uuid not null,
  patientguid uuid not null,
  partialsaveid int not null,
  prespecimennotavailableindicator boolean not null default false,
  postspecimennotavailableindicator boolean not null default false,
  lastupdateuser varchar,
  rowversion bytea not null default int8send(nextval('rowversionseq'))
);

-- An implicated unit of a workup, with what its returned bag showed.
create table transfusionreaction (
  transfusionreactionguid uuid primary key,
  patienttransfusionreactionguid uuid not null,
  patienttransfusionguid uuid not null,
  bagreturnedindicator boolean not null,
  baghemolysisinspectioncode varchar not null default '',
  bagclericalchecksokindicator boolean not null,
  lastupdateuser varchar
);

-- Comments of a workup: TB bag not returned and TC clerical check (per transfusion), T4 symptom details.
create table patienttransfusioncomment (
  patienttransfusioncommentguid uuid primary key,
  patienttransfusionreactionguid uuid not null,
  patienttransfusionguid uuid,
  cannedcommentguid uuid,
  patienttransfusioncommenttext varchar not null default '',
  commentcategorycode varchar not null,
  lastupdateuser varchar
);

create table cannedcomment (
  cannedcommentguid uuid primary key,
  cannedcommentcategorycode varchar not null,
  cannedcommenttext varchar not null,
  sortcolumn int not null
);

create table hemolysisinspection (
  hemolysisinspectioncode varchar primary key,
  hemolysisinspectiontext varchar not null,
  sortcolumn int not null
);

create table transfusionreactionsymptom (
  symptomid smallint primary key,
  symptomtext varchar not null
);

create table patienttransfusionreactionsymptom (
  patienttransfusionreactionguid uuid not null,
  symptomid smallint not null,
  primary key (patienttransfusionreactionguid, symptomid)
);

-- Exception report: an implicated unit whose bag failed the clerical checks.
create table exceptiontrwunitclericalcheck (
  exceptionguid uuid primary key,
  exceptiontypeid int not null,
  patienttransfusionreactionguid uuid not null,
  patientguid uuid not null,
  patientname varchar,
  bloodunitguid uuid not null,
  eyereadableunitid varchar,
  bagclericalchecksokindicator boolean not null,
  exceptioncomment varchar,
  exceptionuser varchar,
  exceptiondate timestamp not null
);

create trigger bumprowversion before update on patienttransfusionreaction for each row execute function bumprowversion();

insert into cannedcomment values
  ('0a3f7a52-6a3e-4d35-9d61-0c1b2f7e1a01', 'TC', 'Label does not match the unit', 1),
  ('0a3f7a52-6a3e-4d35-9d61-0c1b2f7e1a02', 'TC', 'Patient identification mismatch', 2),
  ('0a3f7a52-6a3e-4d35-9d61-0c1b2f7e1a03', 'TC', 'OTHER', 3),
  ('0a3f7a52-6a3e-4d35-9d61-0c1b2f7e1b01', 'TB', 'Bag discarded on the ward', 1),
  ('0a3f7a52-6a3e-4d35-9d61-0c1b2f7e1b02', 'TB', 'Bag lost', 2),
  ('0a3f7a52-6a3e-4d35-9d61-0c1b2f7e1b03', 'TB', 'OTHER', 3);
insert into hemolysisinspection values ('N', 'No hemolysis', 1), ('S', 'Slight hemolysis', 2), ('G', 'Gross hemolysis', 3);
insert into transfusionreactionsymptom values (1, 'Fever'), (2, 'Chills'), (3, 'Urticaria'), (4, 'Hypotension'),
  (5, 'Dyspnea'), (6, 'Back pain'), (7, 'Hemoglobinuria'), (8, 'Nausea'), (9, 'Other');

create function getorderedtest(orderedtestguid uuid)
returns table ("OrderedTestGuid" uuid, "PatientGuid" uuid, "DivisionCode" varchar, "TaskStatusCode" varchar, "RowVersion" bytea)
language sql as $$
  select o.orderedtestguid, s.patientguid, o.divisioncode, o.taskstatuscode, o.rowversion
  from orderedtest o join patientspecimen s on s.patientspecimenguid = o.patientspecimenguid
  where o.orderedtestguid = $1
$$;

create function getpatient(patientguid uuid)
returns table ("PatientGuid" uuid, "PatientLastName" varchar, "PatientFirstName" varchar)
language sql as $$
  select p.patientguid, p.patientlastname, p.patientfirstname from patient p where p.patientguid = $1
$$;

create function getbloodunit(bloodunitguid uuid)
returns table ("BloodUnitGuid" uuid, "EyeReadableUnitId" varchar, "AboRh" varchar, "BarcodeType" varchar, "DonationTypeCode" varchar,
  "UnitDivisionId" varchar, "UnitExpirationDate" timestamp, "BloodProductGuid" uuid, "ProductTypeText" varchar)
language sql as $$
  select b.bloodunitguid, b.eyereadableunitid, b.aborh, b.barcodetype, b.donationtypecode, b.unitdivisionid, b.unitexpirationdate,
    b.bloodproductguid, t.producttypetext
  from bloodunit b left join bloodproduct p on p.bloodproductguid = b.bloodproductguid left join producttype t on t.producttypecode = p.producttypecode
  where b.bloodunitguid = $1
$$;

create function getpatienttransfusionreaction(orderedtestguid uuid)
returns table ("PatientTransfusionReactionGuid" uuid, "PartialSaveId" int, "PreSpecimenNotAvailableIndicator" boolean,
  "PostSpecimenNotAvailableIndicator" boolean, "RowVersion" bytea)
language sql as $$
  select r.patienttransfusionreactionguid, r.partialsaveid, r.prespecimennotavailableindicator,
    r.postspecimennotavailableindicator, r.rowversion
  from patienttransfusionreaction r where r.orderedtestguid = $1
$$;

create function getpatienttransfusions(patientguid uuid)
returns table ("PatientTransfusionGuid" uuid, "BloodUnitGuid" uuid, "EyeReadableUnitId" varchar, "AboRh" varchar,
  "TransfusionStartDateTime" timestamp, "TransfusionEndDateTime" timestamp, "TransfusionLocation" varchar)
language sql as $$
  select t.patienttransfusionguid, t.bloodunitguid, b.eyereadableunitid, b.aborh,
    t.transfusionstartdatetime, t.transfusionenddatetime, t.transfusionlocation
  from patienttransfusion t join bloodunit b on b.bloodunitguid = t.bloodunitguid
  where t.patientguid = $1 order by t.transfusionstartdatetime
$$;

create function gettransfusionreactions(patienttransfusionreactionguid uuid)
returns table ("PatientTransfusionGuid" uuid, "BloodUnitGuid" uuid, "BagReturnedIndicator" boolean,
  "BagHemolysisInspectionCode" varchar, "BagClericalChecksOkIndicator" boolean)
language sql as $$
  select r.patienttransfusionguid, t.bloodunitguid, r.bagreturnedindicator, r.baghemolysisinspectioncode, r.bagclericalchecksokindicator
  from transfusionreaction r join patienttransfusion t on t.patienttransfusionguid = r.patienttransfusionguid
  where r.patienttransfusionreactionguid = $1
$$;

create function getpatienttransfusioncomments(patienttransfusionreactionguid uuid)
returns table ("PatientTransfusionGuid" uuid, "CannedCommentGuid" uuid, "PatientTransfusionCommentText" varchar, "CommentCategoryCode" varchar)
language sql as $$
  select c.patienttransfusionguid, c.cannedcommentguid, c.patienttransfusioncommenttext, c.commentcategorycode
  from patienttransfusioncomment c where c.patienttransfusionreactionguid = $1
$$;

create function getcannedcomments(cannedcommentcategorycode varchar)
returns table ("CannedCommentGuid" uuid, "CannedCommentText" varchar)
language sql as $$
  select c.cannedcommentguid, c.cannedcommenttext from cannedcomment c where c.cannedcommentcategorycode = $1 order by c.sortcolumn
$$;

create function getcannedcomment(cannedcommentguid uuid)
returns table ("CannedCommentText" varchar)
language sql as $$
  select c.cannedcommenttext from cannedcomment c where c.cannedcommentguid = $1
$$;

create function gethemolysisinspections()
returns table ("HemolysisInspectionCode" varchar, "HemolysisInspectionText" varchar)
language sql as $$
  select h.hemolysisinspectioncode, h.hemolysisinspectiontext from hemolysisinspection h order by h.sortcolumn
$$;

create function gettransfusionreactionsymptoms()
returns table ("SymptomId" smallint, "SymptomText" varchar)
language sql as $$
  select s.symptomid, s.symptomtext from transfusionreactionsymptom s order by s.symptomid
$$;

create function getpatienttransfusionreactionsymptoms(patienttransfusionreactionguid uuid)
returns table ("SymptomId" smallint, "SymptomText" varchar)
language sql as $$
  select s.symptomid, s.symptomtext from patienttransfusionreactionsymptom p
  join transfusionreactionsymptom s on s.symptomid = p.symptomid
  where p.patienttransfusionreactionguid = $1 order by s.symptomid
$$;

-- Moves the workup to the step just saved, if nobody changed it since it was read.
create function updatepatienttransfusionreactionpartialsave(patienttransfusionreactionguid uuid, partialsaveid int, rowversion bytea, lastupdateuser varchar)
returns void language plpgsql as $$
begin
  update patienttransfusionreaction r set partialsaveid = $2, lastupdateuser = $4
  where r.patienttransfusionreactionguid = $1 and r.rowversion = $3;
  if not found then
    raise exception 'row version violation on patienttransfusionreaction %', $1 using errcode = 'VB001';
  end if;
end $$;

create function inserttransfusionreaction(patienttransfusionreactionguid uuid, patienttransfusionguid uuid, bagreturnedindicator boolean,
  baghemolysisinspectioncode varchar, bagclericalchecksokindicator boolean, lastupdateuser varchar)
returns void language sql as $$
  insert into transfusionreaction values (gen_random_uuid(), $1, $2, $3, coalesce($4, ''), $5, $6)
$$;

create function insertpatienttransfusioncomment(patienttransfusionreactionguid uuid, patienttransfusionguid uuid, cannedcommentguid uuid,
  patienttransfusioncommenttext varchar, commentcategorycode varchar, lastupdateuser varchar)
returns void language sql as $$
  insert into patienttransfusioncomment values (gen_random_uuid(), $1, $2, $3, coalesce($4, ''), $5, $6)
$$;

create function insertpatienttransfusionreactionsymptom(patienttransfusionreactionguid uuid, symptomid smallint)
returns void language sql as $$
  insert into patienttransfusionreactionsymptom values ($1, $2)
$$;

create function insertexceptiontrwunitclericalcheck(exceptionguid uuid, exceptiontypeid int, patienttransfusionreactionguid uuid, patientguid uuid,
  patientname varchar, bloodunitguid uuid, eyereadableunitid varchar, bagclericalchecksokindicator boolean, exceptioncomment varchar,
  exceptionuser varchar, exceptiondate timestamp)
returns void language sql as $$
  insert into exceptiontrwunitclericalcheck values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11)
$$;

-- Sets the task status of the workup's order, if nobody changed the order since it was read.
create function updateorderedtesttaskstatus(orderedtestguid uuid, taskstatuscode varchar, rowversion bytea, lastupdateuser varchar)
returns void language plpgsql as $$
begin
  update orderedtest o set taskstatuscode = $2, lastupdateuser = $4 where o.orderedtestguid = $1 and o.rowversion = $3;
  if not found then
    raise exception 'row version violation on orderedtest %', $1 using errcode = 'VB001';
  end if;
end $$;

-- Serologic tests of a workup (issue 12): ABO, Rh, ABS and DAT of the specimens, XM of each implicated unit (bloodunitguid),
-- with their pre- and post-transfusion interpretations.
create table transfusionreactiontest (
  patienttransfusionreactionguid uuid not null,
  bloodunitguid uuid,
  testname varchar not null,
  pretransfusioninterp varchar,
  posttransfusioninterp varchar,
  testdate timestamp not null,
  testedby varchar,
  rackname varchar,
  instrumentname varchar,
  lastupdateuser varchar
);

-- The racks a full-service division tests in.
create table rack (
  divisioncode varchar not null,
  rackname varchar not null,
  primary key (divisioncode, rackname)
);

-- TS: comments on the serologic tests.
insert into cannedcomment values
  ('0a3f7a52-6a3e-4d35-9d61-0c1b2f7e1c01', 'TS', 'Specimen hemolyzed', 1),
  ('0a3f7a52-6a3e-4d35-9d61-0c1b2f7e1c02', 'TS', 'Repeat testing requested', 2),
  ('0a3f7a52-6a3e-4d35-9d61-0c1b2f7e1c03', 'TS', 'OTHER', 3);

-- Stores the specimen step: creates the order's workup when it has none yet (no row version), else updates it if nobody
-- changed it since it was read.
create function savepatienttransfusionreactionspecimen(patienttransfusionreactionguid uuid, orderedtestguid uuid, patientguid uuid,
  partialsaveid int, prespecimennotavailableindicator boolean, postspecimennotavailableindicator boolean, rowversion bytea, lastupdateuser varchar)
returns void language plpgsql as $$
begin
  if $7 is null then
    insert into patienttransfusionreaction (patienttransfusionreactionguid, orderedtestguid, patientguid, partialsaveid,
      prespecimennotavailableindicator, postspecimennotavailableindicator, lastupdateuser) values ($1, $2, $3, $4, $5, $6, $8);
    return;
  end if;
  update patienttransfusionreaction r set partialsaveid = $4, prespecimennotavailableindicator = $5, postspecimennotavailableindicator = $6,
    lastupdateuser = $8 where r.patienttransfusionreactionguid = $1 and r.rowversion = $7;
  if not found then
    raise exception 'row version violation on patienttransfusionreaction %', $1 using errcode = 'VB001';
  end if;
end $$;

create function inserttransfusionreactiontest(patienttransfusionreactionguid uuid, bloodunitguid uuid, testname varchar,
  pretransfusioninterp varchar, posttransfusioninterp varchar, testdate timestamp, testedby varchar, rackname varchar,
  instrumentname varchar, lastupdateuser varchar)
returns void language sql as $$
  insert into transfusionreactiontest values ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10)
$$;

create function gettransfusionreactiontests(patienttransfusionreactionguid uuid)
returns table ("BloodUnitGuid" uuid, "TestName" varchar, "PreTransfusionInterp" varchar, "PostTransfusionInterp" varchar,
  "TestDate" timestamp, "TestedBy" varchar, "RackName" varchar, "InstrumentName" varchar)
language sql as $$
  select t.bloodunitguid, t.testname, t.pretransfusioninterp, t.posttransfusioninterp, t.testdate, t.testedby, t.rackname, t.instrumentname
  from transfusionreactiontest t where t.patienttransfusionreactionguid = $1
$$;

create function getvbecsusers(divisioncode varchar)
returns table ("VbecsUserId" varchar, "UserName" varchar)
language sql as $$
  select u.vbecsuserid, u.username from vbecsuser u where u.divisioncode = $1 order by u.username
$$;

create function getracks(divisioncode varchar)
returns table ("RackName" varchar)
language sql as $$
  select r.rackname from rack r where r.divisioncode = $1 order by r.rackname
$$;

-- A workup comment as it is printed: the canned comment, then the free text.
create view patienttransfusioncommenttext as
  select c.patienttransfusionreactionguid, c.patienttransfusionguid, c.commentcategorycode,
    concat_ws(': ', k.cannedcommenttext, nullif(c.patienttransfusioncommenttext, '')) as commenttext
  from patienttransfusioncomment c left join cannedcomment k on k.cannedcommentguid = c.cannedcommentguid;

-- The printed workup, one table a section: the patient and specimen, the implicated units, the symptoms, the serologic
-- tests, the comments on the symptoms (T4) and on the tests (TS).
create function gettransfusionreactionworkupreport(patienttransfusionreactionguid uuid)
returns setof refcursor language plpgsql as $$
declare
  workup refcursor; units refcursor; symptoms refcursor; tests refcursor; comments refcursor;
begin
  open workup for select p.patientlastname || ', ' || p.patientfirstname as patient, s.specimenuid,
      case when r.prespecimennotavailableindicator then 'not available' else 'available' end as prespecimen,
      case when r.postspecimennotavailableindicator then 'not available' else 'available' end as postspecimen
    from patienttransfusionreaction r join patient p on p.patientguid = r.patientguid
    join orderedtest o on o.orderedtestguid = r.orderedtestguid join patientspecimen s on s.patientspecimenguid = o.patientspecimenguid
    where r.patienttransfusionreactionguid = $1;
  return next workup;
  open units for select b.eyereadableunitid as unitid, case when t.bagreturnedindicator then 'returned' else 'not returned' end as bag,
      h.hemolysisinspectiontext as hemolysis,
      case when not t.bagreturnedindicator then '' when t.bagclericalchecksokindicator then 'OK' else 'failed' end as clericalchecks,
      c.commenttext as comment
    from transfusionreaction t join patienttransfusion pt on pt.patienttransfusionguid = t.patienttransfusionguid
    join bloodunit b on b.bloodunitguid = pt.bloodunitguid
    left join hemolysisinspection h on h.hemolysisinspectioncode = t.baghemolysisinspectioncode
    left join patienttransfusioncommenttext c on c.patienttransfusionreactionguid = $1 and c.patienttransfusionguid = t.patienttransfusionguid
    where t.patienttransfusionreactionguid = $1 order by pt.transfusionstartdatetime;
  return next units;
  open symptoms for select s.symptomtext as symptom from patienttransfusionreactionsymptom p
    join transfusionreactionsymptom s on s.symptomid = p.symptomid where p.patienttransfusionreactionguid = $1 order by s.symptomid;
  return next symptoms;
  open tests for select t.testname as test, b.eyereadableunitid as unitid, t.pretransfusioninterp as pre, t.posttransfusioninterp as post,
      t.testdate, t.testedby, t.rackname as rack, t.instrumentname as instrument
    from transfusionreactiontest t left join bloodunit b on b.bloodunitguid = t.bloodunitguid
    where t.patienttransfusionreactionguid = $1 order by t.bloodunitguid nulls first, t.testname;
  return next tests;
  open comments for select case c.commentcategorycode when 'T4' then 'Symptom details' else 'Serologic tests' end as about, c.commenttext as comment
    from patienttransfusioncommenttext c where c.patienttransfusionreactionguid = $1 and c.patienttransfusionguid is null order by 1 desc;
  return next comments;
end $$;
