-- The unit history report (issue 7): the history of a blood unit, one table per section of the report, each named
-- after the report table the screen reads (lower case), a row per event of the unit.
create table incomingshipmentreport (bloodunitguid uuid not null, invoicenumber varchar, suppliername varchar, shipmentdate timestamp);
create table outgoingshipmentreport (bloodunitguid uuid not null, invoicenumber varchar, destination varchar, shipmentdate timestamp);
create table antigentypingreport (bloodunitguid uuid not null, antigenname varchar, testresult varchar, testdate timestamp);
create table directedpatientreport (bloodunitguid uuid not null, patientname varchar, donationtype varchar, restricteddate timestamp);
create table statusreport (bloodunitguid uuid not null, unitstatus varchar, statusdate timestamp, lastupdateuser varchar);
create table financereport (bloodunitguid uuid not null, costtype varchar, unitcost numeric, costdate timestamp);
create table patientassociationreport (bloodunitguid uuid not null, patientname varchar, associationtype varchar, associationdate timestamp);
create table issuereport (bloodunitguid uuid not null, patientname varchar, issuedto varchar, issuedate timestamp);
create table bloodunittestingreport (bloodunitguid uuid not null, testname varchar, testresult varchar, testdate timestamp);
create table crossmatchtestingreport (bloodunitguid uuid not null, patientname varchar, testresult varchar, testdate timestamp);
create table originalunitsfrommodification (bloodunitguid uuid not null, originalunitid varchar, productname varchar);
create table targetunitsfrommodification (bloodunitguid uuid not null, targetunitid varchar, productname varchar);
create table modificationreport (bloodunitguid uuid not null, modificationmethod varchar, modificationdate timestamp, lastupdateuser varchar);
create table modificationequipmentandsupplies (bloodunitguid uuid not null, itemname varchar, lotnumber varchar);
create table transfusionreport (bloodunitguid uuid not null, patientname varchar, transfusiondate timestamp);
create table exceptionantigentest (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);
create table getexceptionreportexpiredunitreceived (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);
create table exceptionreportlabelmismatch (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);
create table exceptionreportquarantine (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);
create table exceptionreportremovefinalunitstatus (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);
create table exceptionreportreturnissuedunit (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);
create table exceptionreportunitaborh (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);
create table exceptionreportunitmodification (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);
create table exceptionreportunitselection (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);
create table exceptionreportunitsupplyforbloodunit (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);
create table exceptionreportqc (bloodunitguid uuid not null, exceptiondate timestamp, exceptionuser varchar, exceptioncomment varchar);

-- The report's summary: the unit itself, in its division.
create view bloodunithistorysummary as
  select b.bloodunitguid, b.eyereadableunitid, b.productcode, b.aborh, b.unitexpirationdate, d.divisionname
  from bloodunit b join division d on d.divisioncode = b.divisioncode;

-- The rows of one report table (the summary or a section) for the unit with this id in this division.
create function getbloodunithistory(eyereadableunitid varchar, divisioncode varchar, reportname varchar)
returns setof refcursor language plpgsql as $$
declare
  rows refcursor;
begin
  open rows for execute format('select h.* from %I h join bloodunit b on b.bloodunitguid = h.bloodunitguid'
    ' where b.eyereadableunitid = $1 and b.divisioncode = $2', lower(reportname)) using eyereadableunitid, divisioncode;
  return next rows;
end $$;

-- The report header: the division's name, who prints the report and when.
create function getreportheader(divisioncode varchar, printedby varchar, printdate timestamp)
returns table ("DivisionName" varchar, "PrintedBy" varchar, "PrintDate" timestamp)
language sql as $$
  select d.divisionname, $2, $3 from division d where d.divisioncode = $1
$$;
