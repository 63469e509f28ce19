-- Timesheets (TimesheetCModel). A day's times are its stored start, end and break: the break is
-- the office's TotalBreakTime (UpdateTimesheetDaily) or else BreakEndTime - BreakStartTime, and the
-- work is EndTime - StartTime less the break. The TotalWorkTime text is not read back.

-- The break of one timesheet (zero when none was taken).
CREATE OR REPLACE FUNCTION "fn_TimesheetBreak"(td "TimesheetDaily")
RETURNS interval LANGUAGE sql STABLE AS $$
    SELECT coalesce(nullif(td."TotalBreakTime", '')::interval, td."BreakEndTime" - td."BreakStartTime", interval '0');
$$;

-- The work of one timesheet; null while it has no end.
CREATE OR REPLACE FUNCTION "fn_TimesheetWork"(td "TimesheetDaily")
RETURNS interval LANGUAGE sql STABLE AS $$
    SELECT td."EndTime" - td."StartTime" - "fn_TimesheetBreak"(td);
$$;

-- The division of a timesheet: that of the job of its work order or maintenance assignment's work order.
CREATE OR REPLACE FUNCTION "fn_TimesheetDivision"(td "TimesheetDaily")
RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT j."DivisionId" FROM "WorkOrder" wo JOIN "JobDetail" j ON j."OldJobId" = wo."JobBookId"
    WHERE wo."ID" = coalesce((SELECT woa."WorkOrderId" FROM "WorkOrderAssignment" woa WHERE woa."ID" = td."WorkOrderAssignmentID"),
                             (SELECT ma."WorkOrderId" FROM "MaintenanceAssignment" ma WHERE ma."ID" = td."MtAssignmentID"))
    LIMIT 1;
$$;

-- A user's timesheets, newest first, with their totals, the user's and approver's names, and the
-- work order (of the work order or maintenance assignment) and its client.
CREATE OR REPLACE FUNCTION "sp_GetTimesheetByUserId"(p_UserID integer)
RETURNS TABLE ("ID" integer, "WorkOrderAssignmentID" integer, "UserId" integer, "StartTime" timestamp, "EndTime" timestamp,
    "BreakStartTime" timestamp, "BreakEndTime" timestamp, "StartLat" numeric, "StartLong" numeric, "EndLat" numeric,
    "EndLong" numeric, "StartBreakLat" numeric, "StartBreakLong" numeric, "EndBreakLat" numeric, "EndBreakLong" numeric,
    "TotalBreakTime" text, "TotalWorkTime" text, "ApprovedStatus" integer, "ApprovedDate" timestamp, "IsError" boolean,
    "InProgress" boolean, "IsCompleted" boolean, "MtAssignmentID" integer, "UserName" text, "ApprovedBy" text,
    "WorkOrderNo" text, "ClientName" text)
LANGUAGE sql STABLE AS $$
    SELECT td."ID", td."WorkOrderAssignmentID", td."UserId", td."StartTime", td."EndTime", td."BreakStartTime",
        td."BreakEndTime", td."StartLat", td."StartLong", td."EndLat", td."EndLong", td."StartBreakLat",
        td."StartBreakLong", td."EndBreakLat", td."EndBreakLong", "fn_TimesheetBreak"(td)::text,
        "fn_TimesheetWork"(td)::text, td."ApprovedStatus", td."ApprovedDate", td."IsError", td."InProgress",
        td."IsCompleted", td."MtAssignmentID", concat_ws(' ', u."Firstname", u."Lastname"),
        nullif(concat_ws(' ', a."Firstname", a."Lastname"), ''), wo."WorkOrderNo", wo."ClientName"
    FROM "TimesheetDaily" td
    JOIN "EmployeeDetail" u ON u."ID" = td."UserId"
    LEFT JOIN "EmployeeDetail" a ON a."ID" = td."ApprovedBy"
    LEFT JOIN "WorkOrderAssignment" woa ON woa."ID" = td."WorkOrderAssignmentID"
    LEFT JOIN "MaintenanceAssignment" ma ON ma."ID" = td."MtAssignmentID"
    LEFT JOIN "WorkOrder" wo ON wo."ID" = coalesce(woa."WorkOrderId", ma."WorkOrderId")
    WHERE td."UserId" = p_UserID
    ORDER BY td."StartTime" DESC, td."ID" DESC;
$$;

-- A user's work today, this week (from Monday) and this month, Sydney time, by the day's start;
-- one row always, zero where nothing was recorded.
CREATE OR REPLACE FUNCTION "sp_GetTimesheetTotalByUserId"(p_UserID integer)
RETURNS TABLE ("UserId" integer, "TodayWorkTime" interval, "WeekWorkTime" interval, "MonthWorkTime" interval)
LANGUAGE sql STABLE AS $$
    WITH t AS (SELECT date_trunc('day', now() AT TIME ZONE 'Australia/Sydney') AS today)
    SELECT p_UserID,
        coalesce(sum("fn_TimesheetWork"(td)) FILTER (WHERE td."StartTime" >= t.today), interval '0'),
        coalesce(sum("fn_TimesheetWork"(td)) FILTER (WHERE td."StartTime" >= date_trunc('week', t.today)), interval '0'),
        coalesce(sum("fn_TimesheetWork"(td)) FILTER (WHERE td."StartTime" >= date_trunc('month', t.today)), interval '0')
    FROM t LEFT JOIN "TimesheetDaily" td ON td."UserId" = p_UserID AND td."EndTime" IS NOT NULL
    GROUP BY t.today;
$$;

-- Sums the finished timesheets of a work order assignment into its TimesheetTrack row (made when
-- it has none, refreshed otherwise, its approval kept). TotalTimesheetHours is work and break.
-- A failing call returns its error, as SQL Server's ERROR_...() functions gave it.
CREATE OR REPLACE FUNCTION "sp_CreateTimesheetTrack"(p_WorkOrderAssignmentId integer)
RETURNS TABLE ("ErrorNumber" integer, "ErrorSeverity" integer, "ErrorState" integer, "ErrorProcedure" text, "ErrorLine" integer, "ErrorMessage" text)
LANGUAGE plpgsql AS $$
DECLARE
    v_work interval; v_break interval; v_count integer;
BEGIN
    SELECT sum("fn_TimesheetWork"(td)), sum("fn_TimesheetBreak"(td)), count(*) INTO v_work, v_break, v_count
    FROM "TimesheetDaily" td WHERE td."WorkOrderAssignmentID" = p_WorkOrderAssignmentId AND td."EndTime" IS NOT NULL;
    IF v_count = 0 THEN
        RETURN;
    END IF;
    UPDATE "TimesheetTrack" SET "TotalWorkTime" = v_work, "TotalBreakTime" = v_break, "TotalTimesheetHours" = v_work + v_break
    WHERE "WorkOrderAssignmentId" = p_WorkOrderAssignmentId;
    IF NOT FOUND THEN
        INSERT INTO "TimesheetTrack" ("WorkOrderAssignmentId", "TotalWorkTime", "TotalBreakTime", "TotalTimesheetHours")
        VALUES (p_WorkOrderAssignmentId, v_work, v_break, v_work + v_break);
    END IF;
EXCEPTION WHEN OTHERS THEN
    RETURN QUERY SELECT 50000, 16, 1, 'sp_CreateTimesheetTrack'::text, 0, SQLERRM::text;
END $$;

-- Every time track of a live work order assignment, with its user, work order, job division and
-- address, the first start and last end of its timesheets and whether they are completed.
-- ApprovalStatus is 1 approved, 2 rejected, 3 not yet decided (the controller's "null" status).
-- Not role based: getTimesheetTrackFilteredList applies the AppEnum.Role rule to these rows.
CREATE OR REPLACE FUNCTION "sp_GetTimesheetTrack"()
RETURNS TABLE ("TimeTrackId" integer, "WorkOrderAssignmentId" integer, "MtAssignmentID" integer, "UserId" integer,
    "UserName" text, "WorkOrderNo" text, "JobNumber" integer, "TotalWorkTime" interval, "TotalBreakTime" interval,
    "ApprovalStatus" integer, "StartTime" timestamp, "EndTime" timestamp, "DivisionId" integer, "IsCompleted" boolean,
    "AddressLine1" text, "AddressLine2" text, "AddressLine3" text, "Town" text, "State" text, "PostalCode" text,
    "Description" text, "FromDate" timestamp, "ToDate" timestamp, "RateType" integer, "Rate" numeric,
    "WorkOrderAssignmentStatus" text, "WoType" text, "RateTypeText" text, "ApprovalStatusText" text)
LANGUAGE sql STABLE AS $$
    SELECT tt."ID", tt."WorkOrderAssignmentId", NULL::integer, woa."UserId", concat_ws(' ', u."Firstname", u."Lastname"),
        wo."WorkOrderNo", wo."JobNumber", tt."TotalWorkTime", tt."TotalBreakTime",
        CASE tt."ApprovalStatus" WHEN true THEN 1 WHEN false THEN 2 ELSE 3 END, td."StartTime", td."EndTime",
        j."DivisionId", td."IsCompleted", wo."AddressLine1", wo."AddressLine2", wo."AddressLine3", wo."Town",
        wo."State", wo."PostalCode", wo."Description", woa."FromDate", woa."ToDate", woa."RateType", woa."Rate",
        woa."WorkOrderAssignmentStatus", 'Work'::text, NULL::text, NULL::text
    FROM "TimesheetTrack" tt
    JOIN "WorkOrderAssignment" woa ON woa."ID" = tt."WorkOrderAssignmentId" AND NOT woa."IsDeleted"
    JOIN "EmployeeDetail" u ON u."ID" = woa."UserId"
    JOIN "WorkOrder" wo ON wo."ID" = woa."WorkOrderId"
    LEFT JOIN "JobDetail" j ON j."OldJobId" = wo."JobBookId"
    LEFT JOIN LATERAL (SELECT min(d."StartTime") AS "StartTime", max(d."EndTime") AS "EndTime", bool_or(d."IsCompleted") AS "IsCompleted"
        FROM "TimesheetDaily" d WHERE d."WorkOrderAssignmentID" = tt."WorkOrderAssignmentId") td ON true
    ORDER BY tt."ID" DESC;
$$;

-- Hours of finished timesheets the user may see, after 00-roles.sql: a worker (WorkerSite,
-- WorkerFactory) their own; anyone else those of the divisions "fn_SeesDivision" gives them (a
-- SystemAdmin, and anyone but a Manager in division "All", every division; the rest their own).
CREATE OR REPLACE FUNCTION "sp_GetRoleBasedTimeSheetHours"(p_UserID integer)
RETURNS TABLE ("Hours" numeric)
LANGUAGE sql STABLE AS $$
    SELECT coalesce(round(sum(extract(epoch FROM "fn_TimesheetWork"(td))) / 3600, 2), 0)
    FROM "TimesheetDaily" td
    WHERE td."EndTime" IS NOT NULL AND CASE WHEN "fn_IsWorker"(p_UserID) THEN td."UserId" = p_UserID
        ELSE "fn_SeesDivision"(p_UserID, "fn_TimesheetDivision"(td)) END;
$$;
