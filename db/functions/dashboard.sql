-- The dashboard: maps, lists and charts of work order and maintenance assignments.
-- The role rule of them all, after Common.Roles and "fn_SeesDivision": a user sees an assignment
-- when they see the division of its work order's job (WorkOrder.JobBookId = JobDetail.OldJobId),
-- and a worker (WorkerSite, WorkerFactory) only when it is assigned to them. Deleted assignments
-- are left out. The code filters the rows by status and date itself.

-- The live work order (kind 'WorkOrder') and maintenance ('Maintenance') assignments the user
-- sees (role rule above), with their work order's number, client, address on one line
-- ("1 Test St, Toowoomba QLD 4350", NULL when it has none) and job's division.
CREATE OR REPLACE FUNCTION "fn_SeenAssignments"(p_UserID integer)
RETURNS TABLE (kind text, id integer, wo bigint, usr integer, assigner integer, starts timestamp, ends timestamp, status text,
    description text, created timestamp, modified timestamp, counter integer, no text, client text, address text, division integer)
LANGUAGE sql STABLE AS $$
    SELECT x.*, w."WorkOrderNo", w."ClientName", NULLIF(concat_ws(', ', NULLIF(w."AddressLine1", ''), NULLIF(w."AddressLine2", ''),
        NULLIF(w."AddressLine3", ''), NULLIF(concat_ws(' ', NULLIF(w."Town", ''), NULLIF(w."State", ''), NULLIF(w."PostalCode", '')), '')), ''),
        j."DivisionId"
    FROM (SELECT 'WorkOrder', a."ID", a."WorkOrderId", a."UserId", a."AssignBy", a."FromDate", a."ToDate", a."WorkOrderAssignmentStatus",
            a."Description", a."CreatedDate", a."ModifyDate", a."CounterFlag" FROM "WorkOrderAssignment" a WHERE NOT a."IsDeleted"
          UNION ALL
          SELECT 'Maintenance', a."ID", a."WorkOrderId", a."UserId", a."AssignBy", a."FromDate", a."ToDate", a."MaintenanceStatus",
            a."Description", a."CreatedDate", a."ModifyDate", a."CounterFlag" FROM "MaintenanceAssignment" a WHERE NOT a."IsDeleted") x
    JOIN "WorkOrder" w ON w."ID" = x."WorkOrderId" JOIN "JobDetail" j ON j."OldJobId" = w."JobBookId"
    WHERE "fn_SeesDivision"(p_UserID, j."DivisionId") AND (NOT "fn_IsWorker"(p_UserID) OR x."UserId" = p_UserID);
$$;

-- The work order assignments the user sees (role rule above), with the names of the assignee
-- (Username) and of who assigned it (AssignBy); newest first.
CREATE OR REPLACE FUNCTION "sp_GetWorkOrderAssignmentRoleBased"(p_UserID integer)
RETURNS TABLE ("ID" integer, "WorkOrderNo" text, "UserId" integer, "AssignBy" text, "Username" text,
    "WorkOrderAssignmentStatus" text, "Description" text)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.no, a.usr, concat_ws(' ', b."Firstname", b."Lastname"), concat_ws(' ', u."Firstname", u."Lastname"), a.status, a.description
    FROM "fn_SeenAssignments"(p_UserID) a
    LEFT JOIN "EmployeeDetail" u ON u."ID" = a.usr
    LEFT JOIN "EmployeeDetail" b ON b."ID" = a.assigner
    WHERE a.kind = 'WorkOrder' ORDER BY a.id DESC;
$$;

-- The dashboard's list of assigned work orders: the same rows and role rule as
-- sp_GetWorkOrderAssignmentRoleBased.
CREATE OR REPLACE FUNCTION "sp_GetAssignWorkOrderForDashboard"(p_UserID integer)
RETURNS TABLE ("ID" integer, "WorkOrderNo" text, "UserId" integer, "AssignBy" text, "Username" text,
    "WorkOrderAssignmentStatus" text, "Description" text)
LANGUAGE sql STABLE AS $$
    SELECT * FROM "sp_GetWorkOrderAssignmentRoleBased"(p_UserID);
$$;

-- The assignments on the map (role rule above), at their work order's address: work order
-- assignments, or maintenance ones with p_Kind 'Maintenance', as sp_GetMaintenanceMapForDashboard asks.
CREATE OR REPLACE FUNCTION "sp_GetJobMapForDashboard"(p_UserID integer, p_Kind text DEFAULT 'WorkOrder')
RETURNS TABLE ("ID" integer, "FromDate" timestamp, "ToDate" timestamp, "WorkOrderAssignmentStatus" text,
    "WorkOrderNo" text, "AddressLine" text, "CreatedDate" timestamp, "ModifyDate" timestamp, "CounterFlag" integer)
LANGUAGE sql STABLE AS $$
    SELECT id, starts, ends, status, no, address, created, modified, counter FROM "fn_SeenAssignments"(p_UserID)
    WHERE kind = p_Kind ORDER BY id DESC;
$$;

CREATE OR REPLACE FUNCTION "sp_GetMaintenanceMapForDashboard"(p_UserID integer)
RETURNS TABLE ("ID" integer, "FromDate" timestamp, "ToDate" timestamp, "MaintenanceStatus" text,
    "WorkOrderNo" text, "AddressLine" text, "CreatedDate" timestamp, "ModifyDate" timestamp, "CounterFlag" integer)
LANGUAGE sql STABLE AS $$
    SELECT * FROM "sp_GetJobMapForDashboard"(p_UserID, 'Maintenance');
$$;

-- The maintenance requests the user sees: those of work orders in a division they see; a worker
-- only the ones they raised (UserID) or have a live assignment of.
CREATE OR REPLACE FUNCTION "sp_GetRoleBasedMaintenance"(p_UserID integer)
RETURNS TABLE ("ID" integer, "WorkOrderId" bigint, "WorkOrderNo" text, "MaintenanceTypeId" integer,
    "MaintenancePartTypeId" integer, "MaintenanceDate" timestamp, "Status" text, "UserID" integer, "CompleteDescription" text)
LANGUAGE sql STABLE AS $$
    SELECT m."ID", m."WorkOrderId", m."WorkOrderNo", m."MaintenanceTypeId", m."MaintenancePartTypeId", m."MaintenanceDate",
        m."Status", m."UserID", m."CompleteDescription"
    FROM "Maintenance" m JOIN "WorkOrder" w ON w."ID" = m."WorkOrderId" JOIN "JobDetail" j ON j."OldJobId" = w."JobBookId"
    WHERE "fn_SeesDivision"(p_UserID, j."DivisionId") AND (NOT "fn_IsWorker"(p_UserID) OR m."UserID" = p_UserID
        OR EXISTS (SELECT 1 FROM "MaintenanceAssignment" a WHERE a."MaintenanceID" = m."ID" AND NOT a."IsDeleted" AND a."UserId" = p_UserID))
    ORDER BY m."ID" DESC;
$$;

-- Work order and maintenance assignments together (role rule above): WMType 'WorkOrder' or
-- 'Maintenance', WMId and WMStatus the assignment's ID and status, ID a row number.
CREATE OR REPLACE FUNCTION "sp_GetCompletedMaintenanceOrWorkOrderAssignment"(p_UserID integer)
RETURNS TABLE ("ID" bigint, "WorkOrderId" bigint, "WorkOrderNo" text, "ClientName" text, "WMId" bigint,
    "WMStatus" text, "WMType" text)
LANGUAGE sql STABLE AS $$
    SELECT row_number() OVER (ORDER BY kind, id DESC), wo, no, client, id, status, kind FROM "fn_SeenAssignments"(p_UserID) ORDER BY 1;
$$;

-- The assignment chart: completed (Completed) and pending (Created, Accepted) work order
-- assignments the user sees (role rule above), by the day they start (FromDate), from p_FromDate
-- to p_ToDate, every point of the range listed. ChartType 'Year' gives a point per month
-- ('Jan 2025'); 'Week', 'Month' and any other type a point per day ('03/02/2025').
-- p_DivisionID 0 or 1 ("All") takes every division, another only that one.
CREATE OR REPLACE FUNCTION "sp_GetWorkOrderAssigmentChart"(p_FromDate timestamp, p_ToDate timestamp, p_UserID integer,
    p_DivisionID integer, p_ChartType text)
RETURNS TABLE ("XAxisData" text, "CompletedWorkOrder" integer, "PendingWorkOrder" integer)
LANGUAGE sql STABLE AS $$
    WITH unit AS (SELECT CASE WHEN p_ChartType = 'Year' THEN 'month' ELSE 'day' END AS u),
    points AS (SELECT p FROM unit, generate_series(date_trunc(u, p_FromDate), date_trunc(u, p_ToDate), ('1 ' || u)::interval) p),
    asg AS (SELECT date_trunc(u, starts) AS p, status FROM unit, "fn_SeenAssignments"(p_UserID)
        WHERE kind = 'WorkOrder' AND (p_DivisionID IN (0, 1) OR division = p_DivisionID))
    SELECT to_char(points.p, CASE WHEN u = 'month' THEN 'Mon YYYY' ELSE 'DD/MM/YYYY' END),
        count(*) FILTER (WHERE status = 'Completed')::integer, count(*) FILTER (WHERE status IN ('Created', 'Accepted'))::integer
    FROM unit, points LEFT JOIN asg ON asg.p = points.p
    GROUP BY points.p, u ORDER BY points.p;
$$;
