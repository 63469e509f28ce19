-- Checklist forms (ChecklistFormCModel). A form's tasks belong to its versions; a form is tied to a
-- work order (ChecklistFormWorkOrderAssignment) at the version that was latest then, and a worker's
-- answers (ChecklistFormWOAssignmentUser, ChecklistFormUserTaskAnswer) are read against that version.
-- Status of a form: 1 is active (getChecklistFormForWODone ties only those), anything else inactive.

-- Every form, one row each, newest first, with its work order if it is tied to one. UpdatedBy is the
-- updating employee's name and Status the form's status as text.
CREATE OR REPLACE FUNCTION "sp_GetChecklistForm"()
RETURNS TABLE ("ID" integer, "FormName" text, "FormDescription" text, "LastUpdated" timestamp, "UpdatedBy" text,
    "WorkOrderID" bigint, "WorkOrderNo" text, "Status" text)
LANGUAGE sql STABLE AS $$
    SELECT f."ID", f."FormName", f."Description", f."LastUpdated", concat_ws(' ', e."Firstname", e."Lastname"),
        f."WorkOrderID", coalesce(w."WorkOrderNo", f."WorkOrderNo"), CASE WHEN f."Status" = 1 THEN 'Active' ELSE 'Inactive' END
    FROM "ChecklistForm" f
    LEFT JOIN "EmployeeDetail" e ON e."ID" = f."UpdatedBy"
    LEFT JOIN "WorkOrder" w ON w."ID" = f."WorkOrderID"
    ORDER BY f."LastUpdated" DESC, f."ID" DESC;
$$;

-- The forms tied to the work order, one row per form (ID is the form's) and CLFWOAssignmentID the tie.
CREATE OR REPLACE FUNCTION "sp_GetChecklistFormForWODone"(p_WorkOrderID bigint)
RETURNS TABLE ("ID" integer, "FormName" text, "CLFWOAssignmentID" integer, "Status" text)
LANGUAGE sql STABLE AS $$
    SELECT f."ID", f."FormName", a."ID", CASE WHEN f."Status" = 1 THEN 'Active' ELSE 'Inactive' END
    FROM "ChecklistFormWorkOrderAssignment" a
    JOIN "ChecklistForm" f ON f."ID" = a."ChecklistFormID"
    WHERE a."WorkOrderID" = p_WorkOrderID
    ORDER BY f."FormName", a."ID";
$$;

-- The answers submitted on the work order: one row per form (ID is the form's) and worker, with the
-- worker's status and submission time.
CREATE OR REPLACE FUNCTION "sp_GetChecklistFormWorkOrderAssignment"(p_WorkOrderID bigint)
RETURNS TABLE ("ID" integer, "FormName" text, "Status" text, "SubmitedDate" timestamp, "UserID" integer, "UserName" text)
LANGUAGE sql STABLE AS $$
    SELECT f."ID", f."FormName", u."Status", u."SubmitedDate", u."UserID", concat_ws(' ', e."Firstname", e."Lastname")
    FROM "ChecklistFormWorkOrderAssignment" a
    JOIN "ChecklistForm" f ON f."ID" = a."ChecklistFormID"
    JOIN "ChecklistFormWOAssignmentUser" u ON u."ChecklistFormWorkOrderAssignmentID" = a."ID"
    LEFT JOIN "EmployeeDetail" e ON e."ID" = u."UserID"
    WHERE a."WorkOrderID" = p_WorkOrderID
    ORDER BY u."SubmitedDate" DESC, u."ID" DESC;
$$;

-- The tasks of the version the form was tied to the work order at, in order, each with the user's
-- latest submission and answer (NULLs where there are none yet).
CREATE OR REPLACE FUNCTION "sp_GetChecklistFormTaskForWODone"(p_ChecklistFormID integer, p_UserID integer, p_WorkOrderID integer)
RETURNS TABLE ("TaskIID" bigint, "Task" text, "TaskOrder" integer, "ChklistFormVersionID" integer, "IsAnswer" boolean,
    "ChecklistFormWOAssignmentUserID" integer, "ChecklistFormUserTaskAnswerID" integer, "Comment" text, "Status" text,
    "SubmitedDate" timestamp)
LANGUAGE sql STABLE AS $$
    SELECT t."ID", t."Task", t."TaskOrder", t."ChecklistFormVersionID", ans."IsAnswer", u."ID", ans."ID", u."Comment",
        u."Status", u."SubmitedDate"
    FROM "ChecklistFormWorkOrderAssignment" a
    JOIN "ChecklistFormVersionTask" t ON t."ChecklistFormVersionID" = a."ChecklistFormVersionID"
    LEFT JOIN LATERAL (SELECT * FROM "ChecklistFormWOAssignmentUser" x
        WHERE x."ChecklistFormWorkOrderAssignmentID" = a."ID" AND x."UserID" = p_UserID ORDER BY x."ID" DESC LIMIT 1) u ON true
    LEFT JOIN LATERAL (SELECT * FROM "ChecklistFormUserTaskAnswer" y
        WHERE y."ChklistFormWOAssigmnetUserID" = u."ID" AND y."TaskID" = t."ID" ORDER BY y."ID" DESC LIMIT 1) ans ON true
    WHERE a."ChecklistFormID" = p_ChecklistFormID AND a."WorkOrderID" = p_WorkOrderID
    ORDER BY t."TaskOrder", t."ID";
$$;

-- One worker's submission of a form on a work order: a row per task of the tied version, with the
-- form (ID is the form's), the worker's status and time, and the answer (NULL where unanswered).
CREATE OR REPLACE FUNCTION "sp_GetChecklistFormWOAssignmentTaskAnswer"(p_WorkOrderID integer, p_ChecklistFormID integer, p_UserID integer)
RETURNS TABLE ("ID" integer, "FormName" text, "Status" text, "SubmitedDate" timestamp, "UserName" text, "Task" text,
    "IsAnswer" boolean, "AnswerDate" timestamp)
LANGUAGE sql STABLE AS $$
    SELECT f."ID", f."FormName", u."Status", u."SubmitedDate", concat_ws(' ', e."Firstname", e."Lastname"), t."Task",
        ans."IsAnswer", ans."AnswerDate"
    FROM "ChecklistFormWorkOrderAssignment" a
    JOIN "ChecklistForm" f ON f."ID" = a."ChecklistFormID"
    JOIN LATERAL (SELECT * FROM "ChecklistFormWOAssignmentUser" x
        WHERE x."ChecklistFormWorkOrderAssignmentID" = a."ID" AND x."UserID" = p_UserID ORDER BY x."ID" DESC LIMIT 1) u ON true
    LEFT JOIN "EmployeeDetail" e ON e."ID" = u."UserID"
    JOIN "ChecklistFormVersionTask" t ON t."ChecklistFormVersionID" = a."ChecklistFormVersionID"
    LEFT JOIN LATERAL (SELECT * FROM "ChecklistFormUserTaskAnswer" y
        WHERE y."ChklistFormWOAssigmnetUserID" = u."ID" AND y."TaskID" = t."ID" ORDER BY y."ID" DESC LIMIT 1) ans ON true
    WHERE a."WorkOrderID" = p_WorkOrderID AND a."ChecklistFormID" = p_ChecklistFormID
    ORDER BY t."TaskOrder", t."ID";
$$;
