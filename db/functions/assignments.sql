-- Work order assignments, their activity trail and the users' notifications (WorkOrderCModel,
-- ActivityCModel, NotificationCModel). A work order's JobBookId is its job's OldJobId.

-- The calendar's work order assignments, role based: of those not deleted, a worker
-- ("fn_IsWorker") sees their own, anyone else those of work orders whose job is in a division
-- they see ("fn_SeesDivision"). Username is the assignee's name, AssignBy who assigned it.
CREATE OR REPLACE FUNCTION "sp_GetWorkOrderAssignmentForCalendar"(p_UserID integer)
RETURNS TABLE ("ID" integer, "WorkOrderNo" text, "WorkOrderId" bigint, "UserId" integer, "FromDate" timestamp,
    "ToDate" timestamp, "AssignBy" text, "Username" text, "WorkOrderAssignmentStatus" text, "Description" text)
LANGUAGE sql STABLE AS $$
    SELECT a."ID", a."WorkOrderNo", a."WorkOrderId", a."UserId", a."FromDate", a."ToDate",
        concat_ws(' ', b."Firstname", b."Lastname"), concat_ws(' ', u."Firstname", u."Lastname"),
        a."WorkOrderAssignmentStatus", a."Description"
    FROM "WorkOrderAssignment" a
    JOIN "WorkOrder" w ON w."ID" = a."WorkOrderId" JOIN "JobDetail" j ON j."OldJobId" = w."JobBookId"
    LEFT JOIN "EmployeeDetail" u ON u."ID" = a."UserId" LEFT JOIN "EmployeeDetail" b ON b."ID" = a."AssignBy"
    WHERE NOT a."IsDeleted" AND CASE WHEN "fn_IsWorker"(p_UserID) THEN a."UserId" = p_UserID
        ELSE "fn_SeesDivision"(p_UserID, j."DivisionId") END
    ORDER BY a."FromDate", a."ID";
$$;

-- The activity trail of the work orders of that number, in time order, of the rows that have a
-- category. DescriptionFormat is the category's; UserName is who the row is about, ManagerName
-- the work order's project manager (the employee whose OldEmpId is its ProjectManagerID, else the
-- name the accounting system gave). A document upload (category 18, DocumentUpload) has the file
-- name of the upload it records, in FileName and for $$documentname$$: the latest document of that
-- work order the same user uploaded by then (NULL, and empty in the sentence, once it is deleted).
DROP FUNCTION IF EXISTS "sp_GetActivityTracker"(text);
CREATE FUNCTION "sp_GetActivityTracker"(p_WorkOrderNo text)
RETURNS TABLE ("ID" integer, "ActivityCatID" integer, "Desription" text, "WorkorderID" bigint, "UserID" integer,
    "TrackDatetime" timestamp, "CategoryID" integer, "DescriptionFormat" text, "CategoryTitle" text,
    "UserName" text, "ManagerName" text, "WorkOrderNo" text, "FileName" text)
LANGUAGE sql STABLE AS $f$
    SELECT t."ID", t."ActivityCatID", t."Desription", t."WorkorderID", t."UserID", t."TrackDatetime", c."ID",
        replace(c."DescriptionFormat", '$$documentname$$', coalesce(d."FileName", '')), c."CategoryTitle",
        concat_ws(' ', u."Firstname", u."Lastname"),
        coalesce((SELECT concat_ws(' ', m."Firstname", m."Lastname") FROM "EmployeeDetail" m
            WHERE m."OldEmpId" = w."ProjectManagerID" ORDER BY m."ID" LIMIT 1), w."ProjectManager"),
        w."WorkOrderNo", d."FileName"
    FROM "ActivityTracker" t
    JOIN "WorkOrder" w ON w."ID" = t."WorkorderID"
    JOIN "ActivityCategory" c ON c."ID" = t."ActivityCatID"
    LEFT JOIN "EmployeeDetail" u ON u."ID" = t."UserID"
    LEFT JOIN LATERAL (SELECT d."FileName" FROM "WorkOrderDocument" d
            WHERE t."ActivityCatID" = 18 AND d."WorkOrderId" = t."WorkorderID" AND d."UploadBy" = t."UserID"
                AND d."UploadDate" <= t."TrackDatetime"
            ORDER BY d."UploadDate" DESC, d."ID" DESC LIMIT 1) d ON true
    WHERE w."WorkOrderNo" = p_WorkOrderNo
    ORDER BY t."TrackDatetime", t."ID";
$f$;

-- The document uploads of that trail, with their file names.
CREATE OR REPLACE FUNCTION "sp_GetActivityTrackerDocument"(p_WorkOrderNo text)
RETURNS TABLE ("ID" integer, "ActivityCatID" integer, "Desription" text, "WorkorderID" bigint, "UserID" integer,
    "TrackDatetime" timestamp, "CategoryID" integer, "DescriptionFormat" text, "CategoryTitle" text,
    "UserName" text, "ManagerName" text, "WorkOrderNo" text, "FileName" text)
LANGUAGE sql STABLE AS $$
    SELECT * FROM "sp_GetActivityTracker"(p_WorkOrderNo) t
    WHERE t."ActivityCatID" = 18;
$$;

-- The user's notifications, unread first, then newest first (DisplayOrder counts from 1 in that
-- order). RecordID is a work order assignment (type 'WorkOrder'), a maintenance request
-- ('Maintenance', "Maintenance Created") or a maintenance assignment (other 'Maintenance');
-- WorkOrderNo and MasterId are that record's work order number and ID.
CREATE OR REPLACE FUNCTION "sp_GetNotification"(p_UserID integer)
RETURNS TABLE ("ID" integer, "NotificationType" text, "NotificationDate" timestamp, "RecordID" integer,
    "IsView" boolean, "Description" text, "UserId" integer, "WorkOrderNo" text, "MasterId" bigint, "DisplayOrder" integer)
LANGUAGE sql STABLE AS $$
    SELECT n."ID", n."NotificationType", n."NotificationDate", n."RecordID", n."IsView", n."Description", n."UserId",
        coalesce(a."WorkOrderNo", m."WorkOrderNo", mw."WorkOrderNo"), coalesce(a."WorkOrderId", m."WorkOrderId", ma."WorkOrderId", 0),
        (row_number() OVER (ORDER BY n."IsView", n."NotificationDate" DESC, n."ID" DESC))::integer
    FROM "Notification" n
    LEFT JOIN "WorkOrderAssignment" a ON n."NotificationType" = 'WorkOrder' AND a."ID" = n."RecordID"
    LEFT JOIN "Maintenance" m ON n."NotificationType" = 'Maintenance' AND n."Description" = 'Maintenance Created' AND m."ID" = n."RecordID"
    LEFT JOIN "MaintenanceAssignment" ma ON n."NotificationType" = 'Maintenance' AND n."Description" IS DISTINCT FROM 'Maintenance Created'
        AND ma."ID" = n."RecordID"
    LEFT JOIN "WorkOrder" mw ON mw."ID" = ma."WorkOrderId"
    WHERE n."UserId" = p_UserID
    ORDER BY 10;
$$;
