-- The desktop program's logon and record locks (issue 6).

-- The user with this login id in this division, with the division's service type and the user's role.
create function getvbecsuser(vbecsuserid varchar, divisioncode varchar)
returns table ("VbecsUserId" varchar, "UserName" varchar, "DivisionCode" varchar, "ServiceTypeIndicator" boolean, "UserRoleId" int, "UserDuz" varchar)
language sql as $$
  select u.vbecsuserid, u.username, d.divisioncode, d.servicetypeindicator, u.userroleid, u.userduz
  from vbecsuser u join division d on d.divisioncode = u.divisioncode
  where u.vbecsuserid = $1 and u.divisioncode = $2
$$;

-- Locks the record for the lock session unless another session holds it; returns the holding session and
-- whether this call created the lock.
create function setrecordlock(lockedrecordguid uuid, locksessionguid uuid, vbecsuserid varchar, divisioncode varchar)
returns table ("LockSessionGuid" uuid, "LockCreated" boolean)
language plpgsql as $$
begin
  perform pg_advisory_xact_lock(hashtext($1::text));
  if exists (select 1 from lock l where l.lockedrecordguid = $1) then
    return query select l.locksessionguid, false from lock l where l.lockedrecordguid = $1 limit 1;
  else
    insert into lock (lockguid, lockedrecordguid, divisioncode, vbecsuserid, locksessionguid)
    values (gen_random_uuid(), $1, coalesce($4, ''), $3, $2);
    return query select $2, true;
  end if;
end $$;

create function releaserecordlock(lockedrecordguid uuid, locksessionguid uuid)
returns table ("Released" int)
language sql as $$
  with released as (delete from lock l where l.lockedrecordguid = $1 and l.locksessionguid = $2 returning 1)
  select count(*)::int from released
$$;
