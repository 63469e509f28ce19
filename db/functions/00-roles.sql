-- What a user may see, after Common.Roles (Manager 1, Office 2, ProjectManager 3, WorkerSite 4,
-- WorkerFactory 5, SystemAdmin 6) and DivisionCModel.getDivisionByUser: a SystemAdmin sees every
-- division, and so does anyone but a Manager in division 1 ("All"); everyone else sees their own.
-- The "role based" functions build on this; workers (4, 5) see only what is assigned to them.
CREATE OR REPLACE FUNCTION "fn_SeesDivision"(p_UserID integer, p_DivisionId integer)
RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT EXISTS (SELECT 1 FROM "EmployeeDetail" e WHERE e."ID" = p_UserID AND (e."RoleId" = 6
        OR (e."RoleId" IS DISTINCT FROM 1 AND e."DivisionId" = 1) OR e."DivisionId" = p_DivisionId));
$$;

-- Whether the user is a worker (WorkerSite or WorkerFactory).
CREATE OR REPLACE FUNCTION "fn_IsWorker"(p_UserID integer)
RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT EXISTS (SELECT 1 FROM "EmployeeDetail" e WHERE e."ID" = p_UserID AND e."RoleId" IN (4, 5));
$$;
