-- Unit modification (BaseModifyMainForm, FrmBloodProductEdit): suppliers, product activation and targets, and what a unit was modified with.
create table localsupplier (localsupplierguid uuid primary key, suppliername varchar not null, fdaregistrationnumber varchar not null);
create table localsupplierbloodproduct (localsupplierguid uuid references localsupplier, bloodproductguid uuid references bloodproduct,
  activeindicator boolean not null, primary key (localsupplierguid, bloodproductguid));
-- A target product appears once for each modification method that makes it from the original product.
create table producttarget (bloodproductguid uuid references bloodproduct, targetbloodproductguid uuid references bloodproduct,
  modificationmethod varchar not null, primary key (bloodproductguid, targetbloodproductguid, modificationmethod));
create table bloodunitantigen (bloodunitguid uuid not null, antigentypename varchar not null, positive int not null);
create table equipment (equipmentguid uuid primary key, serialnumber varchar not null, equipmentname varchar not null,
  manufacturername varchar not null, localidentifier varchar);
create table bloodunitequipment (bloodunitguid uuid not null, equipmentguid uuid not null references equipment);
create table supply (supplyguid uuid primary key, lotnumber varchar not null, supplyname varchar not null,
  manufacturername varchar not null, lotexpirationdate timestamp not null);
create table bloodunitsupply (bloodunitguid uuid not null, supplyguid uuid not null references supply);

create function getantigentypingforconsistencycheck(bloodunitguid uuid)
returns table ("AntigenTypeName" varchar, "Positive" int) language sql as $$
  select a.antigentypename, a.positive from bloodunitantigen a where a.bloodunitguid = getantigentypingforconsistencycheck.bloodunitguid $$;

create function getbloodunitequipment(bloodunitguid uuid)
returns table ("SerialNumber" varchar, "EquipmentName" varchar, "ManufacturerName" varchar, "LocalIdentifier" varchar) language sql as $$
  select e.serialnumber, e.equipmentname, e.manufacturername, e.localidentifier from equipment e
  join bloodunitequipment b on b.equipmentguid = e.equipmentguid where b.bloodunitguid = getbloodunitequipment.bloodunitguid $$;

create function getbloodunitsupplies(bloodunitguid uuid)
returns table ("LotNumber" varchar, "SupplyName" varchar, "ManufacturerName" varchar, "LotExpirationDate" timestamp) language sql as $$
  select s.lotnumber, s.supplyname, s.manufacturername, s.lotexpirationdate from supply s
  join bloodunitsupply b on b.supplyguid = s.supplyguid where b.bloodunitguid = getbloodunitsupplies.bloodunitguid $$;

create function gettargetproducts(bloodproductguid uuid)
returns table ("BloodProductGuid" uuid, "ProductCode" varchar, "ProductShortName" varchar) language sql as $$
  select p.bloodproductguid, p.productcode, p.productshortname from producttarget t
  join bloodproduct p on p.bloodproductguid = t.targetbloodproductguid where t.bloodproductguid = gettargetproducts.bloodproductguid
  order by p.productcode $$;

-- The product with its activation for one supplier (false when the supplier has no row for it).
create function getbloodproduct(bloodproductguid uuid, localsupplierguid uuid)
returns table ("BloodProductGuid" uuid, "ProductCode" varchar, "ProductShortName" varchar, "ProductTypeCode" varchar,
  "ProductTypeText" varchar, "ActiveIndicator" boolean) language sql as $$
  select p.bloodproductguid, p.productcode, p.productshortname, t.producttypecode, t.producttypetext, coalesce(s.activeindicator, false)
  from bloodproduct p join producttype t on t.producttypecode = p.producttypecode
  left join localsupplierbloodproduct s on s.bloodproductguid = p.bloodproductguid and s.localsupplierguid = getbloodproduct.localsupplierguid
  where p.bloodproductguid = getbloodproduct.bloodproductguid $$;

create function updatelocalsupplierbloodproduct(localsupplierguid uuid, bloodproductguid uuid, activeindicator boolean)
returns table ("Updated" int) language sql as $$
  insert into localsupplierbloodproduct values (localsupplierguid, bloodproductguid, activeindicator)
  on conflict (localsupplierguid, bloodproductguid) do update set activeindicator = excluded.activeindicator;
  select 1 $$;

create function getlocalsupplier(localsupplierguid uuid)
returns table ("LocalSupplierGuid" uuid, "SupplierName" varchar, "FdaRegistrationNumber" varchar) language sql as $$
  select s.localsupplierguid, s.suppliername, s.fdaregistrationnumber from localsupplier s
  where s.localsupplierguid = getlocalsupplier.localsupplierguid $$;

create function getbloodunitlocalsupplier(bloodunitguid uuid)
returns table ("LocalSupplierGuid" uuid, "SupplierName" varchar, "FdaRegistrationNumber" varchar) language sql as $$
  select s.localsupplierguid, s.suppliername, s.fdaregistrationnumber from localsupplier s
  join bloodunit b on b.localsupplierguid = s.localsupplierguid where b.bloodunitguid = getbloodunitlocalsupplier.bloodunitguid $$;
