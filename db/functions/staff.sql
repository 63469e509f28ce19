-- Staff: the user lists and the staff sync (the sync program's ImportManagerToStagEmployeeDetail
-- fills "StagEmployeeDetail"; GetSyncEmployee shows what would change; StageUserSync applies it).

-- Role based: the users a user may see. A worker (fn_IsWorker) sees only themself; anyone else
-- sees the users of the divisions they see (fn_SeesDivision).
CREATE OR REPLACE FUNCTION "sp_GetRoleBasedUser"(p_UserID integer)
RETURNS TABLE ("ID" integer, "UserName" text, "RoleId" integer, "RoleName" text)
LANGUAGE sql STABLE AS $$
    SELECT e."ID", concat_ws(' ', e."Firstname", e."Lastname"), e."RoleId", r."Title"
    FROM "EmployeeDetail" e LEFT JOIN "Role" r ON r."ID" = e."RoleId"
    WHERE CASE WHEN "fn_IsWorker"(p_UserID) THEN e."ID" = p_UserID ELSE "fn_SeesDivision"(p_UserID, e."DivisionId") END
    ORDER BY 2;
$$;

-- For calendar: the project managers (ID is the accounting system's ProjectManagerID) of the work
-- orders on the user's calendar. A worker's are the work orders assigned to them (not deleted);
-- anyone else's are the work orders of the jobs in the divisions they see (fn_SeesDivision).
CREATE OR REPLACE FUNCTION "sp_GetProjectManagerForCalendar"(p_UserID integer)
RETURNS TABLE ("ID" bigint, "ProjectManager" text)
LANGUAGE sql STABLE AS $$
    SELECT DISTINCT w."ProjectManagerID"::bigint, w."ProjectManager"
    FROM "WorkOrder" w JOIN "JobDetail" j ON j."OldJobId" = w."JobBookId"
    WHERE CASE WHEN "fn_IsWorker"(p_UserID)
        THEN EXISTS (SELECT 1 FROM "WorkOrderAssignment" a WHERE a."WorkOrderId" = w."ID" AND a."UserId" = p_UserID AND NOT a."IsDeleted")
        ELSE "fn_SeesDivision"(p_UserID, j."DivisionId") END
    ORDER BY 2;
$$;

-- Inserts or updates a staged person by OldEmpId. DivisionId is the accounting system's, turned
-- into the division imported with the staff (by OldDivisionID), as for jobs.
CREATE OR REPLACE FUNCTION "sp_ImportManagerToStagEmployeeDetail"(
    p_OldEmpId integer, p_Firstname text, p_Lastname text, p_EmailAddress text, p_PhoneNumber text,
    p_AddressLine1 text, p_AddressLine2 text, p_AddressLine3 text, p_State text, p_Country text, p_Street text,
    p_Town text, p_PostCode text, p_datCommenced timestamp, p_DivisionId integer, p_Status text)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    v_division integer := (SELECT d."ID" FROM "Division" d WHERE d."OldDivisionID" = p_DivisionId ORDER BY d."ID" LIMIT 1);
BEGIN
    UPDATE "StagEmployeeDetail" SET "Firstname" = p_Firstname, "Lastname" = p_Lastname, "EmailAddress" = p_EmailAddress,
        "PhoneNumber" = p_PhoneNumber, "AddressLine1" = p_AddressLine1, "AddressLine2" = p_AddressLine2,
        "AddressLine3" = p_AddressLine3, "State" = p_State, "Country" = p_Country, "Street" = p_Street, "Town" = p_Town,
        "PostCode" = p_PostCode, "datCommenced" = p_datCommenced, "DivisionId" = v_division, "Status" = p_Status
    WHERE "OldEmpId" = p_OldEmpId;
    IF NOT FOUND THEN
        INSERT INTO "StagEmployeeDetail" ("OldEmpId", "Firstname", "Lastname", "EmailAddress", "PhoneNumber", "AddressLine1",
            "AddressLine2", "AddressLine3", "State", "Country", "Street", "Town", "PostCode", "datCommenced", "DivisionId", "Status")
        VALUES (p_OldEmpId, p_Firstname, p_Lastname, p_EmailAddress, p_PhoneNumber, p_AddressLine1,
            p_AddressLine2, p_AddressLine3, p_State, p_Country, p_Street, p_Town, p_PostCode, p_datCommenced, v_division, p_Status);
    END IF;
END $$;

-- Each staged person (ID is the staged row's) beside the employee of the same OldEmpId (the ed...
-- columns and the employee's own fields; EmployeeId is null when there is none). UserStatus says
-- what the sync would do: 'New' (no such employee), 'Updated' (a staged field differs from the
-- employee's) or 'Unchanged'; IsSync is true for the first two. DivisionName is the code's to fill.
CREATE OR REPLACE FUNCTION "sp_CompareStagToEmployee"()
RETURNS TABLE ("DivisionName" text, "ID" integer, "OldEmpId" integer, "EmployeeId" integer, "Password" text,
    "Firstname" text, "edFirstname" text, "Lastname" text, "edLastname" text, "EmailAddress" text, "edEmailAddress" text,
    "PhoneNumber" text, "edPhoneNumber" text, "AddressLine1" text, "edAddressLine1" text, "AddressLine2" text,
    "edAddressLine2" text, "AddressLine3" text, "edAddressLine3" text, "State" text, "edState" text, "Country" text,
    "edCountry" text, "Street" text, "edStreet" text, "Town" text, "edTown" text, "PostCode" text, "edPostCode" text,
    "datCommenced" timestamp, "eddatCommenced" timestamp, "DivisionId" integer, "edDivisionId" integer, "Status" text,
    "IsActive" text, "CountryID" integer, "StateID" integer, "ProfileImage" text, "IsSync" boolean, "UserStatus" text,
    "LastSyncDate" timestamp, "RoleId" integer, "RoleName" text, "CompanyName" text)
LANGUAGE sql STABLE AS $$
    SELECT NULL::text, s."ID", s."OldEmpId", e."ID", e."Password",
        s."Firstname", e."Firstname", s."Lastname", e."Lastname", s."EmailAddress", e."EmailAddress",
        s."PhoneNumber", e."PhoneNumber", s."AddressLine1", e."AddressLine1", s."AddressLine2",
        e."AddressLine2", s."AddressLine3", e."AddressLine3", s."State", e."State", s."Country",
        e."Country", s."Street", e."Street", s."Town", e."Town", s."PostCode", e."PostCode",
        s."datCommenced", e."datCommenced", s."DivisionId", e."DivisionId", s."Status",
        e."IsActive"::text, e."CountryID", e."StateID", e."ProfileImage", x.status <> 'Unchanged', x.status,
        e."LastSyncDate", e."RoleId", r."Title", e."CompanyName"
    FROM "StagEmployeeDetail" s
    LEFT JOIN "EmployeeDetail" e ON e."OldEmpId" = s."OldEmpId"
    LEFT JOIN "Role" r ON r."ID" = e."RoleId"
    CROSS JOIN LATERAL (SELECT CASE WHEN e."ID" IS NULL THEN 'New'
        WHEN (s."Firstname", s."Lastname", s."EmailAddress", s."PhoneNumber", s."AddressLine1", s."AddressLine2",
              s."AddressLine3", s."State", s."Country", s."Street", s."Town", s."PostCode", s."datCommenced", s."DivisionId")
            IS DISTINCT FROM (e."Firstname", e."Lastname", e."EmailAddress", e."PhoneNumber", e."AddressLine1", e."AddressLine2",
              e."AddressLine3", e."State", e."Country", e."Street", e."Town", e."PostCode", e."datCommenced", e."DivisionId")
        THEN 'Updated' ELSE 'Unchanged' END AS status) x
    ORDER BY s."ID";
$$;

-- Applies the staged rows that sp_CompareStagToEmployee marks IsSync: an 'Updated' employee takes
-- the staged fields, a 'New' person is added as an active employee; both get LastSyncDate.
CREATE OR REPLACE FUNCTION "sp_SyncStageUser"()
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    v_now timestamp := now() AT TIME ZONE 'Australia/Sydney';
BEGIN
    UPDATE "EmployeeDetail" e SET "Firstname" = c."Firstname", "Lastname" = c."Lastname", "EmailAddress" = c."EmailAddress",
        "PhoneNumber" = c."PhoneNumber", "AddressLine1" = c."AddressLine1", "AddressLine2" = c."AddressLine2",
        "AddressLine3" = c."AddressLine3", "State" = c."State", "Country" = c."Country", "Street" = c."Street",
        "Town" = c."Town", "PostCode" = c."PostCode", "datCommenced" = c."datCommenced", "DivisionId" = c."DivisionId",
        "LastSyncDate" = v_now
    FROM "sp_CompareStagToEmployee"() c WHERE c."UserStatus" = 'Updated' AND e."ID" = c."EmployeeId";
    INSERT INTO "EmployeeDetail" ("OldEmpId", "Firstname", "Lastname", "EmailAddress", "PhoneNumber", "AddressLine1",
        "AddressLine2", "AddressLine3", "State", "Country", "Street", "Town", "PostCode", "datCommenced", "DivisionId",
        "IsActive", "LastSyncDate")
    SELECT c."OldEmpId", c."Firstname", c."Lastname", c."EmailAddress", c."PhoneNumber", c."AddressLine1",
        c."AddressLine2", c."AddressLine3", c."State", c."Country", c."Street", c."Town", c."PostCode", c."datCommenced",
        c."DivisionId", true, v_now
    FROM "sp_CompareStagToEmployee"() c WHERE c."UserStatus" = 'New';
END $$;
