-- The job, work order and division lists (JobDetailCModel, WorkOrderCModel, DivisionCModel).
-- A work order's JobBookId is its job's OldJobId; ProjectManagerID is the accounting system's
-- ID of an employee (OldEmpId), with ProjectManager the name it gives.

-- Whether the user sees a job (or, given p_WorkOrderId, that work order of it): a worker only
-- where a work order of the job is assigned to them (an assignment not deleted), anyone else
-- when they see the job's division ("fn_SeesDivision").
CREATE OR REPLACE FUNCTION "fn_SeesJob"(p_UserID integer, p_OldJobId integer, p_DivisionId integer, p_WorkOrderId bigint DEFAULT NULL)
RETURNS boolean LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN "fn_IsWorker"(p_UserID) THEN EXISTS (SELECT 1 FROM "WorkOrderAssignment" a
            JOIN "WorkOrder" w ON w."ID" = a."WorkOrderId"
            WHERE a."UserId" = p_UserID AND NOT a."IsDeleted" AND w."JobBookId" = p_OldJobId
              AND (p_WorkOrderId IS NULL OR w."ID" = p_WorkOrderId))
        ELSE "fn_SeesDivision"(p_UserID, p_DivisionId) END;
$$;

-- The calendar's jobs: one row per work order the user sees ("fn_SeesJob"), coloured green
-- when it is assigned and red when it is not.
CREATE OR REPLACE FUNCTION "sp_GetJobDetailForCalendar"(p_UserID integer)
RETURNS TABLE ("JobID" bigint, "JobNumber" integer, "ClientName" text, "ProjectManager" text, "JobName" text,
    "WorkOrdID" bigint, "WorkOrderNo" text, "ColorCode" text)
LANGUAGE sql STABLE AS $$
    SELECT j."ID", j."JobNumber", j."ClientName", w."ProjectManager", j."Description", w."ID", w."WorkOrderNo",
        CASE WHEN w."IsAssigned" THEN '#28a745' ELSE '#dc3545' END
    FROM "JobDetail" j JOIN "WorkOrder" w ON w."JobBookId" = j."OldJobId"
    WHERE "fn_SeesJob"(p_UserID, j."OldJobId", j."DivisionId", w."ID")
    ORDER BY j."JobNumber", w."WorkOrderNo";
$$;

-- The calendar's clients: the jobs the user sees ("fn_SeesJob"), newest first.
CREATE OR REPLACE FUNCTION "sp_GetClientForCalendar"(p_UserID integer)
RETURNS TABLE ("ID" bigint, "OldJobId" integer, "JobNumber" integer, "ClientName" text)
LANGUAGE sql STABLE AS $$
    SELECT j."ID", j."OldJobId", j."JobNumber", j."ClientName" FROM "JobDetail" j
    WHERE "fn_SeesJob"(p_UserID, j."OldJobId", j."DivisionId")
    ORDER BY j."CreatedDate" DESC, j."ID" DESC;
$$;

-- The clients of the jobs the user sees ("fn_SeesJob") in the division given (its ID; 0 or 1,
-- "All", for every division), each once, by name; ID is the client's first job.
CREATE OR REPLACE FUNCTION "sp_GetRoleBasedJobClient"(p_UserID integer, p_DivisionID integer)
RETURNS TABLE ("ID" bigint, "ClientName" text)
LANGUAGE sql STABLE AS $$
    SELECT min(j."ID"), j."ClientName" FROM "JobDetail" j
    WHERE "fn_SeesJob"(p_UserID, j."OldJobId", j."DivisionId")
      AND (coalesce(p_DivisionID, 0) IN (0, 1) OR j."DivisionId" = p_DivisionID)
    GROUP BY j."ClientName" ORDER BY j."ClientName";
$$;

-- The statuses of the jobs the user sees ("fn_SeesJob"), each once; ID is the first job in it.
CREATE OR REPLACE FUNCTION "sp_GetRoleBasedJobStatus"(p_UserID integer)
RETURNS TABLE ("ID" bigint, "Status" text)
LANGUAGE sql STABLE AS $$
    SELECT min(j."ID"), j."Status" FROM "JobDetail" j
    WHERE "fn_SeesJob"(p_UserID, j."OldJobId", j."DivisionId")
    GROUP BY j."Status" ORDER BY j."Status";
$$;

-- The project managers of all jobs, each once: ID is the ProjectManagerID a JobFilter takes.
CREATE OR REPLACE FUNCTION "sp_GetJobsProjectManager"()
RETURNS TABLE ("ID" integer, "UserName" text)
LANGUAGE sql STABLE AS $$
    SELECT j."ProjectManagerID", max(j."ProjectManager") FROM "JobDetail" j
    WHERE j."ProjectManagerID" IS NOT NULL
    GROUP BY j."ProjectManagerID" ORDER BY 2;
$$;

-- The project managers of a job's work orders (by JobBookId), each once.
CREATE OR REPLACE FUNCTION "sp_GetWorkOrderProjectManager"(p_JobBookId integer)
RETURNS TABLE ("ProjectManagerID" integer, "ProjectManager" text)
LANGUAGE sql STABLE AS $$
    SELECT w."ProjectManagerID", max(w."ProjectManager") FROM "WorkOrder" w
    WHERE w."JobBookId" = p_JobBookId AND w."ProjectManagerID" IS NOT NULL
    GROUP BY w."ProjectManagerID" ORDER BY 2;
$$;

-- The calendar's divisions: those the user sees ("fn_SeesDivision"), by name.
CREATE OR REPLACE FUNCTION "sp_GetDivisionForCalendar"(p_UserID integer)
RETURNS TABLE ("ID" integer, "Name" text, "Abbreviation" text)
LANGUAGE sql STABLE AS $$
    SELECT d."ID", d."Name", d."Abbreviation" FROM "Division" d
    WHERE "fn_SeesDivision"(p_UserID, d."ID")
    ORDER BY d."Name";
$$;
