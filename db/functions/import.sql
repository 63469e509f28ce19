-- The import from the accounting system (the sync program's ImportManagerToJobDetails and
-- ImportManagerToStagEmployeeDetail). Rows are matched on the accounting system's own IDs
-- (OldDivisionID, OldJobId, OldWorkOrderId), so importing a row again updates it.
-- Times are Sydney's, as the code's GetCurrentAESTDateTime gives them.

-- Inserts or updates a division by OldDivisionID.
CREATE OR REPLACE FUNCTION "sp_ImportManagerToDivision"(p_OldDivisionID integer, p_Name text, p_Abbreviation text)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE "Division" SET "Name" = p_Name, "Abbreviation" = p_Abbreviation WHERE "OldDivisionID" = p_OldDivisionID;
    IF NOT FOUND THEN
        INSERT INTO "Division" ("OldDivisionID", "Name", "Abbreviation") VALUES (p_OldDivisionID, p_Name, p_Abbreviation);
    END IF;
END $$;

-- Inserts or updates a job by OldJobId. Its DivisionId is the accounting system's, turned into the
-- division imported before it (by OldDivisionID). A failing row returns its error, as SQL Server's
-- ERROR_...() functions gave it; a row that imports returns nothing.
CREATE OR REPLACE FUNCTION "sp_ImportManagerToJobDetail"(
    p_OldJobId integer, p_JobNumber integer, p_CreatedDate timestamp, p_Description text, p_ClientName text,
    p_ClientMobile text, p_AddressLine1 text, p_AddressLine2 text, p_AddressLine3 text, p_Town text, p_State text,
    p_PostalCode text, p_ProjectManager text, p_WONumber integer, p_Status text, p_DivisionId integer,
    p_DivisionName text, p_IsNew boolean, p_ProjectManagerID integer)
RETURNS TABLE ("ErrorNumber" integer, "ErrorSeverity" integer, "ErrorState" integer, "ErrorProcedure" text, "ErrorLine" integer, "ErrorMessage" text)
LANGUAGE plpgsql AS $$
DECLARE
    v_now timestamp := now() AT TIME ZONE 'Australia/Sydney';
    v_division integer := (SELECT d."ID" FROM "Division" d WHERE d."OldDivisionID" = p_DivisionId ORDER BY d."ID" LIMIT 1);
BEGIN
    UPDATE "JobDetail" SET "JobNumber" = p_JobNumber, "CreatedDate" = p_CreatedDate, "Description" = p_Description,
        "ClientName" = p_ClientName, "ClientMobile" = p_ClientMobile, "AddressLine1" = p_AddressLine1,
        "AddressLine2" = p_AddressLine2, "AddressLine3" = p_AddressLine3, "Town" = p_Town, "State" = p_State,
        "PostalCode" = p_PostalCode, "ProjectManager" = p_ProjectManager, "WONumber" = p_WONumber, "Status" = p_Status,
        "DivisionId" = v_division, "DivisionName" = p_DivisionName, "ProjectManagerID" = p_ProjectManagerID,
        "JobUpdateDate" = v_now
    WHERE "OldJobId" = p_OldJobId;
    IF NOT FOUND THEN
        INSERT INTO "JobDetail" ("OldJobId", "JobNumber", "CreatedDate", "Description", "ClientName", "ClientMobile",
            "AddressLine1", "AddressLine2", "AddressLine3", "Town", "State", "PostalCode", "ProjectManager", "WONumber",
            "Status", "DivisionId", "DivisionName", "IsNew", "ProjectManagerID", "JobSyncDate")
        VALUES (p_OldJobId, p_JobNumber, p_CreatedDate, p_Description, p_ClientName, p_ClientMobile,
            p_AddressLine1, p_AddressLine2, p_AddressLine3, p_Town, p_State, p_PostalCode, p_ProjectManager, p_WONumber,
            p_Status, v_division, p_DivisionName, p_IsNew, p_ProjectManagerID, v_now);
    END IF;
EXCEPTION WHEN OTHERS THEN
    RETURN QUERY SELECT 50000, 16, 1, 'sp_ImportManagerToJobDetail'::text, 0, SQLERRM::text;
END $$;

-- Inserts or updates a work order by OldWorkOrderId. JobBookId is the OldJobId of its job, which
-- must have been imported: the work order takes its client, address, job description and job
-- number from it. IsAssigned is the sync program's only for a new work order; after that the
-- assignments decide it.
CREATE OR REPLACE FUNCTION "sp_ImportManagerToWorkOrder"(
    p_OldWorkOrderId integer, p_JobBookId integer, p_WorkOrderNo text, p_DateDue timestamp, p_Description text,
    p_ProjectManager text, p_Status text, p_IsAssigned boolean, p_IsRework boolean, p_Material text,
    p_IsActive boolean, p_ProjectManagerID integer)
RETURNS TABLE ("ErrorNumber" integer, "ErrorSeverity" integer, "ErrorState" integer, "ErrorProcedure" text, "ErrorLine" integer, "ErrorMessage" text)
LANGUAGE plpgsql AS $$
DECLARE
    v_now timestamp := now() AT TIME ZONE 'Australia/Sydney';
    v_job "JobDetail";
BEGIN
    SELECT * INTO v_job FROM "JobDetail" j WHERE j."OldJobId" = p_JobBookId ORDER BY j."ID" LIMIT 1;
    IF v_job."ID" IS NULL THEN
        RAISE EXCEPTION 'work order % refers to job % that has not been imported', p_OldWorkOrderId, p_JobBookId;
    END IF;
    UPDATE "WorkOrder" SET "JobBookId" = p_JobBookId, "WorkOrderNo" = p_WorkOrderNo, "DateDue" = p_DateDue,
        "Description" = p_Description, "ProjectManager" = p_ProjectManager, "Status" = p_Status, "IsRework" = p_IsRework,
        "Material" = p_Material, "IsActive" = p_IsActive, "ProjectManagerID" = p_ProjectManagerID,
        "ClientName" = v_job."ClientName", "AddressLine1" = v_job."AddressLine1", "AddressLine2" = v_job."AddressLine2",
        "AddressLine3" = v_job."AddressLine3", "Town" = v_job."Town", "State" = v_job."State",
        "PostalCode" = v_job."PostalCode", "JobDescription" = v_job."Description", "JobNumber" = v_job."JobNumber",
        "WOUpdateDate" = v_now
    WHERE "OldWorkOrderId" = p_OldWorkOrderId;
    IF NOT FOUND THEN
        INSERT INTO "WorkOrder" ("OldWorkOrderId", "JobBookId", "WorkOrderNo", "DateDue", "Description", "ProjectManager",
            "Status", "IsAssigned", "IsRework", "Material", "IsActive", "ProjectManagerID", "ClientName", "AddressLine1",
            "AddressLine2", "AddressLine3", "Town", "State", "PostalCode", "JobDescription", "JobNumber", "WOSyncDate")
        VALUES (p_OldWorkOrderId, p_JobBookId, p_WorkOrderNo, p_DateDue, p_Description, p_ProjectManager,
            p_Status, p_IsAssigned, p_IsRework, p_Material, p_IsActive, p_ProjectManagerID, v_job."ClientName",
            v_job."AddressLine1", v_job."AddressLine2", v_job."AddressLine3", v_job."Town", v_job."State",
            v_job."PostalCode", v_job."Description", v_job."JobNumber", v_now);
    END IF;
EXCEPTION WHEN OTHERS THEN
    RETURN QUERY SELECT 50000, 16, 1, 'sp_ImportManagerToWorkOrder'::text, 0, SQLERRM::text;
END $$;
