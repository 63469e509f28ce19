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

-- DescriptionFormat is the activity's sentence: ActivityCModel fills $$username$$ (who the row is about),
-- $$managername$$, $$WONumber$$ and, for a document, $$documentname$$.
INSERT INTO "ActivityCategory" ("ID", "CategoryTitle", "DescriptionFormat") VALUES
    (1, 'WorkorderAssigned', '$$WONumber$$ assigned to $$username$$'),
    (2, 'WorkorderUnassigned', '$$WONumber$$ unassigned from $$username$$'),
    (3, 'WorkOrderUserStared', '$$username$$ started $$WONumber$$'),
    (4, 'WorkOrderUserStoped', '$$username$$ stopped $$WONumber$$'),
    (5, 'WorkOrderUserCompleted', '$$username$$ completed $$WONumber$$'),
    (6, 'WorkOrderUserAccpted', '$$username$$ accepted $$WONumber$$'),
    (7, 'WorkOrderUserRejected', '$$username$$ rejected $$WONumber$$'),
    (8, 'MaintenanceActSubmitted', '$$username$$ submitted maintenance on $$WONumber$$'),
    (9, 'MaintenanceActApproved', 'Maintenance of $$username$$ on $$WONumber$$ approved'),
    (10, 'MaintenanceActRejected', 'Maintenance of $$username$$ on $$WONumber$$ rejected'),
    (11, 'MaintenanceActAssigned', 'Maintenance on $$WONumber$$ assigned to $$username$$'),
    (12, 'MaintenanceUsrAccpted', '$$username$$ accepted maintenance on $$WONumber$$'),
    (13, 'MaintenanceUsrRejected', '$$username$$ rejected maintenance on $$WONumber$$'),
    (14, 'MaintenanceClose', 'Maintenance on $$WONumber$$ closed by $$username$$'),
    (15, 'ChecklistSubmitted', '$$username$$ submitted a checklist on $$WONumber$$'),
    (16, 'ChecklistAccpted', 'Checklist of $$username$$ on $$WONumber$$ accepted'),
    (17, 'ChecklistRejected', 'Checklist of $$username$$ on $$WONumber$$ rejected'),
    (18, 'DocumentUpload', '$$username$$ uploaded $$documentname$$ to $$WONumber$$'),
    (19, 'TimesheetRejected', '$$username$$ rejected a timesheet on $$WONumber$$'),
    (20, 'TimesheetApproved', '$$username$$ approved a timesheet on $$WONumber$$'),
    (21, 'WorkederDecline', '$$username$$ declined $$WONumber$$'),
    (22, 'WorkorderSended', 'Request for $$WONumber$$ sent to $$username$$'),
    (23, 'TimesheetEdited', '$$username$$ edited a timesheet on $$WONumber$$');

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
