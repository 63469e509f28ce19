-- The lists of the maintenance screens. They follow 00-roles.sql: a worker (WorkerSite,
-- WorkerFactory) sees only what is assigned to them; anyone else sees what lies in a division
-- they see ("fn_SeesDivision"), a work order lying in the division of its job (OldJobId = JobBookId).

-- Whether the user sees the work order: a worker when it is assigned to them (a live
-- WorkOrderAssignment); anyone else when they see its job's division.
CREATE OR REPLACE FUNCTION "fn_SeesMaintenanceWorkOrder"(p_UserID integer, p_WorkOrderId bigint)
RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN "fn_IsWorker"(p_UserID) THEN EXISTS (SELECT 1 FROM "WorkOrderAssignment" a
            WHERE a."WorkOrderId" = p_WorkOrderId AND a."UserId" = p_UserID AND NOT a."IsDeleted")
        ELSE "fn_SeesDivision"(p_UserID, (SELECT j."DivisionId" FROM "WorkOrder" w JOIN "JobDetail" j
            ON j."OldJobId" = w."JobBookId" WHERE w."ID" = p_WorkOrderId ORDER BY j."ID" LIMIT 1)) END;
$$;

-- The maintenance requests the user sees: a worker those assigned to them (a live
-- MaintenanceAssignment); anyone else those on work orders of jobs in divisions they see.
CREATE OR REPLACE FUNCTION "fn_MaintenanceSeenBy"(p_UserID integer)
RETURNS SETOF "Maintenance" LANGUAGE sql STABLE AS $$
    SELECT m.* FROM "Maintenance" m
    WHERE CASE WHEN "fn_IsWorker"(p_UserID) THEN EXISTS (SELECT 1 FROM "MaintenanceAssignment" a
            WHERE a."MaintenanceID" = m."ID" AND a."UserId" = p_UserID AND NOT a."IsDeleted")
        ELSE "fn_SeesMaintenanceWorkOrder"(p_UserID, m."WorkOrderId") END;
$$;

-- The work orders a maintenance request can be raised on: those the user sees (a worker's
-- assigned ones; anyone else's in divisions they see), by work order number.
CREATE OR REPLACE FUNCTION "sp_GetWorkOrderForMaintenance"(p_UserID integer)
RETURNS TABLE ("ID" bigint, "JobBookId" integer, "WorkOrderNo" text, "OldWorkOrderId" integer)
LANGUAGE sql STABLE AS $$
    SELECT w."ID", w."JobBookId", w."WorkOrderNo", w."OldWorkOrderId" FROM "WorkOrder" w
    WHERE "fn_SeesMaintenanceWorkOrder"(p_UserID, w."ID") ORDER BY w."WorkOrderNo", w."ID";
$$;

-- The work orders that have a maintenance request to assign: those of the requests the user
-- sees ("fn_MaintenanceSeenBy"), each once, by work order number.
CREATE OR REPLACE FUNCTION "sp_GetAssignWorkOrderForMaintenance"(p_UserID integer)
RETURNS TABLE ("ID" bigint, "JobBookId" integer, "WorkOrderNo" text, "OldWorkOrderId" integer)
LANGUAGE sql STABLE AS $$
    SELECT w."ID", w."JobBookId", w."WorkOrderNo", w."OldWorkOrderId" FROM "WorkOrder" w
    WHERE w."ID" IN (SELECT m."WorkOrderId" FROM "fn_MaintenanceSeenBy"(p_UserID) m)
    ORDER BY w."WorkOrderNo", w."ID";
$$;

-- The workers a maintenance request can be assigned to: active WorkerSite and WorkerFactory
-- users in divisions the user sees; a worker gets only themselves. By name.
CREATE OR REPLACE FUNCTION "sp_GetAssignWOUserForMaintenance"(p_UserID integer)
RETURNS TABLE ("ID" integer, "UserName" text, "RoleId" integer)
LANGUAGE sql STABLE AS $$
    SELECT e."ID", concat_ws(' ', e."Firstname", e."Lastname"), e."RoleId" FROM "EmployeeDetail" e
    WHERE e."IsActive" AND e."RoleId" IN (4, 5) AND CASE WHEN "fn_IsWorker"(p_UserID)
        THEN e."ID" = p_UserID ELSE "fn_SeesDivision"(p_UserID, e."DivisionId") END
    ORDER BY 2, 1;
$$;

-- The clients of the maintenance requests the user sees ("fn_MaintenanceSeenBy"), each name
-- once, with the lowest ID of their work orders' jobs (NULL when no job is found). By name.
CREATE OR REPLACE FUNCTION "sp_GetClientForMaintenance"(p_UserID integer)
RETURNS TABLE ("ID" bigint, "ClientName" text)
LANGUAGE sql STABLE AS $$
    SELECT min(j."ID"), w."ClientName" FROM "fn_MaintenanceSeenBy"(p_UserID) m
    JOIN "WorkOrder" w ON w."ID" = m."WorkOrderId"
    LEFT JOIN "JobDetail" j ON j."OldJobId" = w."JobBookId"
    WHERE w."ClientName" IS NOT NULL GROUP BY w."ClientName" ORDER BY w."ClientName";
$$;

-- The users who raised the maintenance requests the user sees ("fn_MaintenanceSeenBy"), each
-- once, by name.
CREATE OR REPLACE FUNCTION "sp_GetRaisedByForMaintenance"(p_UserID integer)
RETURNS TABLE ("ID" integer, "UserName" text, "RoleId" integer)
LANGUAGE sql STABLE AS $$
    SELECT e."ID", concat_ws(' ', e."Firstname", e."Lastname"), e."RoleId" FROM "EmployeeDetail" e
    WHERE e."ID" IN (SELECT m."UserID" FROM "fn_MaintenanceSeenBy"(p_UserID) m)
    ORDER BY 2, 1;
$$;
