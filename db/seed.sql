-- The rows the code relies on: the roles of Common.Roles and their access rows, the activity
-- categories of Common.ActivityCategories (same IDs), the division "All" (ID 1, which DivisionCModel
-- and TimesheetCModel treat as every division), and a few countries and states.

INSERT INTO "Role" ("ID", "Title", "Description") VALUES
    (1, 'Manager', 'Manager'),
    (2, 'Office', 'Office'),
    (3, 'Project Manager', 'Project Manager'),
    (4, 'Worker (Site)', 'Worker (Site)'),
    (5, 'Worker (Factory)', 'Worker (Factory)'),
    (6, 'System Admin', 'System Admin');

-- DescriptionFormat holds the text of the activity; {0} stands for the row's own description.
INSERT INTO "ActivityCategory" ("ID", "CategoryTitle", "DescriptionFormat") VALUES
    (1, 'WorkorderAssigned', '{0}'),
    (2, 'WorkorderUnassigned', '{0}'),
    (3, 'WorkOrderUserStared', '{0}'),
    (4, 'WorkOrderUserStoped', '{0}'),
    (5, 'WorkOrderUserCompleted', '{0}'),
    (6, 'WorkOrderUserAccpted', '{0}'),
    (7, 'WorkOrderUserRejected', '{0}'),
    (8, 'MaintenanceActSubmitted', '{0}'),
    (9, 'MaintenanceActApproved', '{0}'),
    (10, 'MaintenanceActRejected', '{0}'),
    (11, 'MaintenanceActAssigned', '{0}'),
    (12, 'MaintenanceUsrAccpted', '{0}'),
    (13, 'MaintenanceUsrRejected', '{0}'),
    (14, 'MaintenanceClose', '{0}'),
    (15, 'ChecklistSubmitted', '{0}'),
    (16, 'ChecklistAccpted', '{0}'),
    (17, 'ChecklistRejected', '{0}'),
    (18, 'DocumentUpload', '{0}'),
    (19, 'TimesheetRejected', '{0}'),
    (20, 'TimesheetApproved', '{0}'),
    (21, 'WorkederDecline', '{0}'),
    (22, 'WorkorderSended', '{0}'),
    (23, 'TimesheetEdited', '{0}');

-- The access rows of each role (RoleCModel.getUserAccessRole): one per module that the
-- controller's regions name, every right granted, as the code sets no rights of its own.
INSERT INTO "AccessRole" ("RoleID", "ModuleName", "ViewAccess", "AddAccess", "EditAccess", "SyncAccess")
SELECT r."ID", m, true, true, true, true FROM "Role" r, unnest(ARRAY['EmployeeDetail', 'Role', 'Country', 'Job',
    'WorkOrder', 'WorkOrderAssignment', 'Activity', 'SchedularQueue', 'Import', 'Maintenance', 'MaintenanceAssignment',
    'Timesheet', 'Division', 'ChecklistForm', 'ChecklistDocument', 'Notification']) m ORDER BY r."ID";

INSERT INTO "Division" ("ID", "OldDivisionID", "Name", "Abbreviation") VALUES (1, 0, 'All', 'ALL');

INSERT INTO "Country" ("ID", "Title") VALUES (1, 'Australia'), (2, 'New Zealand');

INSERT INTO "State" ("ID", "CountryId", "Title", "Abbreviation") VALUES
    (1, 1, 'Queensland', 'QLD'),
    (2, 1, 'New South Wales', 'NSW'),
    (3, 1, 'Victoria', 'VIC'),
    (4, 2, 'Auckland', 'AUK');

DO $$
DECLARE t text;
BEGIN
    FOREACH t IN ARRAY ARRAY['Role', 'ActivityCategory', 'Division', 'Country', 'State'] LOOP
        PERFORM setval(pg_get_serial_sequence('"' || t || '"', 'ID'), 100);
    END LOOP;
END $$;
