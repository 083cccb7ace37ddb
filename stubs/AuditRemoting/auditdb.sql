-- Stands in for the audit server's database behind its remoting library (in-process, PostgreSQL).
-- Idempotent: drops and recreates its schemas. Run as user audit on database audit:
--   PGPASSWORD=audit psql -h 127.0.0.1 -U audit -d audit -v ON_ERROR_STOP=1 -f stubs/AuditRemoting/auditdb.sql
-- Schema "server": the server's own data. One schema per repository ("Corporate", "Legal"),
-- named exactly like the repository, with the tables of src/App_Data/webaudit.xml.
-- Times are UTC, stored as timestamp without time zone.

SET client_min_messages = warning;
DROP SCHEMA IF EXISTS server CASCADE;
DROP SCHEMA IF EXISTS "Corporate" CASCADE;
DROP SCHEMA IF EXISTS "Legal" CASCADE;

CREATE SCHEMA server;

CREATE TABLE server.repositories
(
    name text PRIMARY KEY,
    description text
);

-- Allowed (allowed = true) and denied (allowed = false) trustees of each repository.
CREATE TABLE server.repository_trustees
(
    repository text NOT NULL REFERENCES server.repositories,
    domain text NOT NULL,
    trustee_name text NOT NULL,
    is_user boolean NOT NULL,
    allowed boolean NOT NULL,
    PRIMARY KEY (repository, domain, trustee_name, allowed)
);

-- The repository's own users (and groups, user_group = 'Groups'), for the trustee picker.
CREATE TABLE server.repository_users
(
    repository text NOT NULL REFERENCES server.repositories,
    user_name text NOT NULL,
    user_group text NOT NULL DEFAULT 'Users',
    PRIMARY KEY (repository, user_name)
);

-- The directory: domains, their users and groups, and group memberships.
CREATE TABLE server.domains
(
    name text PRIMARY KEY,
    dns_name text NOT NULL,
    sid text NOT NULL
);

CREATE TABLE server.accounts
(
    domain text NOT NULL REFERENCES server.domains,
    account text NOT NULL,
    display_name text NOT NULL,
    is_user boolean NOT NULL,
    disabled boolean NOT NULL DEFAULT false,
    rid int NOT NULL,
    PRIMARY KEY (domain, account)
);

CREATE TABLE server.memberships
(
    domain text NOT NULL,
    group_name text NOT NULL,
    member_domain text NOT NULL,
    member_account text NOT NULL,
    PRIMARY KEY (domain, group_name, member_domain, member_account),
    FOREIGN KEY (domain, group_name) REFERENCES server.accounts,
    FOREIGN KEY (member_domain, member_account) REFERENCES server.accounts
);

INSERT INTO server.repositories VALUES
    ('Corporate', 'Corporate records'),
    ('Legal', 'Legal department');

INSERT INTO server.repository_trustees VALUES
    ('Corporate', 'EXAMPLE', 'Auditors', false, true),
    ('Corporate', 'EXAMPLE', 'alice', true, true),
    ('Legal', 'EXAMPLE', 'Auditors', false, true),
    ('Legal', 'EXAMPLE', 'dave', true, true),
    ('Legal', 'EXAMPLE', 'Auditors', false, false),
    ('Legal', 'EXAMPLE', 'bob', true, false);

INSERT INTO server.repository_users VALUES
    ('Corporate', 'admin', 'Users'),
    ('Corporate', 'jdoe', 'Users'),
    ('Corporate', 'msmith', 'Users'),
    ('Corporate', 'EXAMPLE\alice', 'Users'),
    ('Corporate', 'Records Managers', 'Groups'),
    ('Legal', 'admin', 'Users'),
    ('Legal', 'lcounsel', 'Users');

INSERT INTO server.domains VALUES
    ('EXAMPLE', 'example.local', 'S-1-5-21-1111111111-2222222222-3333333333'),
    ('OTHER', 'other.local', 'S-1-5-21-4444444444-5555555555-6666666666');

INSERT INTO server.accounts VALUES
    ('EXAMPLE', 'alice', 'Alice Adams', true, false, 1101),
    ('EXAMPLE', 'bob', 'Bob Brown', true, false, 1102),
    ('EXAMPLE', 'carol', 'Carol Clark', true, true, 1103),
    ('EXAMPLE', 'dave', 'Dave Davis', true, false, 1104),
    ('EXAMPLE', 'Auditors', 'Auditors', false, false, 1201),
    ('EXAMPLE', 'Clerks', 'Clerks', false, false, 1202),
    ('OTHER', 'eve', 'Eve Evans', true, false, 2101),
    ('OTHER', 'Partners', 'Partners', false, false, 2201);

INSERT INTO server.memberships VALUES
    ('EXAMPLE', 'Auditors', 'EXAMPLE', 'alice'),
    ('EXAMPLE', 'Auditors', 'EXAMPLE', 'bob'),
    ('EXAMPLE', 'Clerks', 'EXAMPLE', 'carol'),
    ('EXAMPLE', 'Clerks', 'EXAMPLE', 'dave'),
    ('OTHER', 'Partners', 'OTHER', 'eve');

-- Each repository schema: the audit tables and the Oracle helpers the project's chart SQL calls.
DO $do$
DECLARE
    repo text;
BEGIN
    FOR repo IN SELECT name FROM server.repositories ORDER BY name
    LOOP
        EXECUTE format('CREATE SCHEMA %I', repo);
        PERFORM set_config('search_path', quote_ident(repo), true);

        CREATE TABLE audit_event
        (
            event_id int PRIMARY KEY,
            event_type int NOT NULL,
            event_time timestamp NOT NULL,
            trustee text,
            client_address text,
            success smallint    -- 1 or 0, as on Oracle (the chart's default literal for it is 0)
        );
        CREATE TABLE auth_event
        (
            event_id int PRIMARY KEY REFERENCES audit_event,
            auth_type int,
            group_name text
        );
        CREATE TABLE entry_event
        (
            event_id int PRIMARY KEY REFERENCES audit_event,
            entry_path text,
            entry_id int,
            page_part int,
            access_mask int,
            prop_data text
        );
        CREATE TABLE annot_event
        (
            event_id int PRIMARY KEY REFERENCES audit_event,
            entry_path text,
            annot_type int,
            page_num int
        );
        CREATE TABLE prop_event
        (
            event_id int PRIMARY KEY REFERENCES audit_event,
            prop_name text,
            prop_type text,
            new_prop_type text
        );
        CREATE TABLE records_event
        (
            event_id int PRIMARY KEY REFERENCES audit_event,
            startdate timestamp,
            enddate timestamp,
            event_date date
        );

        CREATE FUNCTION to_nchar(timestamp, text) RETURNS text
            LANGUAGE sql IMMUTABLE AS 'SELECT pg_catalog.to_char($1, $2)';
        CREATE FUNCTION bitand(bigint, bigint) RETURNS bigint
            LANGUAGE sql IMMUTABLE AS 'SELECT $1 & $2';
    END LOOP;
END
$do$;

-- Corporate: 56 events, January to June 2026; 12 of them on 2026-03-02 (08:05 to 18:10).
SET search_path TO "Corporate";

-- Sessions: 8 logons (1-8) every 17 days 1 hour from 2026-01-05 08:00, 6 logoffs (9-14) 8h30 later.
INSERT INTO audit_event
SELECT g, 1, timestamp '2026-01-05 08:00' + (g - 1) * interval '17 days 1 hour',
       (ARRAY['admin', 'jdoe', 'EXAMPLE\alice', 'EXAMPLE\bob'])[1 + (g - 1) % 4],
       '10.0.0.' || (10 + g), CASE WHEN g = 6 THEN 0 ELSE 1 END
FROM generate_series(1, 8) g;
INSERT INTO audit_event
SELECT 8 + g, 2, event_time + interval '8 hours 30 minutes', trustee, client_address, 1
FROM audit_event, generate_series(1, 6) g
WHERE event_id = g;

INSERT INTO audit_event VALUES
    (15, 5, '2026-03-02 08:05', 'EXAMPLE\alice', '10.0.1.21', 1),
    (16, 5, '2026-03-02 09:15', 'EXAMPLE\bob', '10.0.1.22', 0),
    (17, 5, '2026-03-02 10:40', 'EXAMPLE\carol', '10.0.1.23', 1),
    (18, 5, '2026-03-02 14:20', 'EXAMPLE\alice', '10.0.1.21', 1),
    (19, 6, '2026-03-03 09:00', 'admin', '10.0.0.2', 1),
    (20, 6, '2026-03-04 11:30', 'admin', '10.0.0.2', 1),
    (21, 10, '2026-03-05 13:45', 'admin', '10.0.0.2', 1),
    (22, 10, '2026-03-06 16:10', 'admin', '10.0.0.2', 1),
    (23, 22, '2026-01-12 10:00', 'jdoe', '10.0.0.12', 1),
    (24, 22, '2026-02-09 11:00', 'EXAMPLE\alice', '10.0.1.21', 1),
    (25, 22, '2026-03-02 11:20', 'jdoe', '10.0.0.12', 1),
    (26, 22, '2026-04-20 15:00', 'EXAMPLE\bob', '10.0.1.22', 1),
    (27, 24, '2026-03-02 12:30', 'admin', '10.0.0.2', 1),
    (28, 24, '2026-05-11 09:30', 'jdoe', '10.0.0.12', 1),
    (29, 144, '2026-03-02 12:31', 'admin', NULL, 1),
    (30, 144, '2026-05-11 09:31', 'jdoe', NULL, 1),
    (31, 34, '2026-03-02 13:05', 'EXAMPLE\alice', '10.0.1.21', 1),
    (32, 34, '2026-03-03 13:10', 'EXAMPLE\bob', '10.0.1.22', 1),
    (33, 34, '2026-03-09 10:00', 'jdoe', '10.0.0.12', 1),
    (34, 34, '2026-04-06 10:00', 'EXAMPLE\alice', '10.0.1.21', 1),
    (35, 34, '2026-06-01 09:00', 'EXAMPLE\carol', '10.0.1.23', 0),
    (36, 28, '2026-03-02 15:30', 'jdoe', '10.0.0.12', 1),
    (37, 28, '2026-03-16 10:00', 'msmith', '10.0.0.13', 1),
    (38, 28, '2026-04-13 14:00', 'jdoe', '10.0.0.12', 1),
    (39, 45, '2026-01-19 09:00', 'admin', '10.0.0.2', 1),
    (40, 45, '2026-03-02 16:45', 'admin', '10.0.0.2', 1),
    (41, 45, '2026-05-25 10:15', 'admin', '10.0.0.2', 1),
    (42, 42, '2026-02-16 10:00', 'EXAMPLE\alice', '10.0.1.21', 1),
    (43, 42, '2026-03-02 17:05', 'jdoe', '10.0.0.12', 1),
    (44, 42, '2026-03-04 09:30', 'EXAMPLE\bob', '10.0.1.22', 1),
    (45, 42, '2026-04-27 11:00', 'msmith', '10.0.0.13', 1),
    (46, 43, '2026-03-05 10:00', 'jdoe', '10.0.0.12', 1),
    (47, 43, '2026-06-08 14:30', 'EXAMPLE\alice', '10.0.1.21', 1),
    (48, 46, '2026-01-07 10:00', 'admin', '10.0.0.2', 1),
    (49, 46, '2026-01-07 10:05', 'admin', '10.0.0.2', 1),
    (50, 46, '2026-02-02 09:00', 'admin', '10.0.0.2', 1),
    (51, 48, '2026-03-02 18:10', 'admin', '10.0.0.2', 1),
    (52, 48, '2026-05-18 13:00', 'admin', '10.0.0.2', 1),
    (53, 73, '2026-03-10 10:00', 'msmith', '10.0.0.13', 1),
    (54, 73, '2026-06-15 16:00', 'msmith', '10.0.0.13', 1),
    (55, 90, '2026-01-02 09:00', 'admin', NULL, 1),
    (56, 90, '2026-03-31 17:00', 'admin', NULL, 1);

-- auth_type: WINDOWS_AUTHENTICATION 0-3, WIN_ACCT_TRUSTEE_ASSOC 4-5, CHANGE_GROUP_MEMBERSHIP 0-1.
INSERT INTO auth_event VALUES
    (15, 0, NULL), (16, 1, NULL), (17, 2, NULL), (18, 3, NULL),
    (19, 4, 'EXAMPLE\Auditors'), (20, 5, 'EXAMPLE\Clerks'),
    (21, 0, 'EXAMPLE\Auditors'), (22, 1, 'EXAMPLE\Clerks');

INSERT INTO entry_event (event_id, entry_path, entry_id, page_part, access_mask, prop_data) VALUES
    (23, '\Contracts\Supplier A.pdf', 101, NULL, NULL, NULL),
    (24, '\Contracts\Supplier B.pdf', 102, NULL, NULL, NULL),
    (25, '\Invoices\2026-0001.tif', 103, NULL, NULL, NULL),
    (26, '\Invoices\2026-0002.tif', 104, NULL, NULL, NULL),
    (27, '\Invoices\Draft.tif', 105, NULL, NULL, NULL),
    (28, '\Contracts\Old contract.pdf', 106, NULL, NULL, NULL),
    (29, '\Invoices\Draft.tif', 105, NULL, NULL, NULL),
    (30, '\Contracts\Old contract.pdf', 106, NULL, NULL, NULL),
    (31, '\Contracts\Supplier A.pdf', 101, 1, NULL, NULL),
    (32, '\Contracts\Supplier A.pdf', 101, 2, NULL, NULL),
    (33, '\Invoices\2026-0001.tif', 103, 4, NULL, NULL),
    (34, '\Contracts\Supplier B.pdf', 102, 8, NULL, NULL),
    (35, '\Invoices\2026-0002.tif', 104, 10, NULL, NULL),
    (36, '\Invoices\2026-0001.tif', 103, NULL, NULL, '5:Smith;8:Invoices;'),
    (37, '\Contracts\Supplier A.pdf', 101, NULL, NULL, '3:abc;4:defg;'),
    (38, '\Invoices\2026-0002.tif', 104, NULL, NULL, '10:2026-03-15;7:Pending;3:Yes;'),
    (39, '\Contracts', NULL, NULL, 1, NULL),
    (40, '\Invoices', NULL, NULL, 31, NULL),
    (41, '\Contracts\Supplier B.pdf', NULL, NULL, 983551, NULL),
    (53, '\Contracts\Supplier A.pdf', 101, NULL, NULL, NULL),
    (54, '\Invoices\2026-0001.tif', 103, NULL, NULL, NULL);

INSERT INTO annot_event VALUES
    (42, '\Contracts\Supplier A.pdf', 0, 1),
    (43, '\Invoices\2026-0001.tif', 2, 3),
    (44, '\Contracts\Supplier B.pdf', 8, 2),
    (45, '\Invoices\2026-0002.tif', 13, 5),
    (46, '\Invoices\2026-0001.tif', 16, 1),
    (47, '\Contracts\Supplier A.pdf', 17, 4);

INSERT INTO prop_event VALUES
    (48, 'Invoice Number', 'S', NULL),
    (49, 'Due Date', 'D', NULL),
    (50, 'Amount', 'N', NULL),
    (51, 'Amount', 'N', 'I'),
    (52, 'Status', 'S', 'L');

INSERT INTO records_event VALUES
    (53, NULL, NULL, '2026-12-31'),
    (54, NULL, NULL, '2027-03-31'),
    (55, '2026-01-01 00:00', '2026-12-31 23:59:59', NULL),
    (56, '2026-04-01 00:00', '2026-06-30 23:59:59', NULL);

-- Legal: 13 events, February to April 2026.
SET search_path TO "Legal";

INSERT INTO audit_event VALUES
    (1, 1, '2026-02-03 09:00', 'EXAMPLE\alice', '10.0.1.21', 1),
    (2, 5, '2026-02-03 09:01', 'EXAMPLE\alice', '10.0.1.21', 1),
    (3, 2, '2026-02-03 17:30', 'EXAMPLE\alice', '10.0.1.21', 1),
    (4, 10, '2026-02-04 10:00', 'admin', '10.0.2.2', 1),
    (5, 1, '2026-02-10 08:45', 'lcounsel', '10.0.2.30', 1),
    (6, 22, '2026-02-10 09:15', 'lcounsel', '10.0.2.30', 1),
    (7, 2, '2026-02-10 12:00', 'lcounsel', '10.0.2.30', 1),
    (8, 34, '2026-02-11 14:00', 'EXAMPLE\alice', '10.0.1.21', 1),
    (9, 28, '2026-03-03 11:00', 'lcounsel', '10.0.2.30', 1),
    (10, 42, '2026-03-03 11:30', 'lcounsel', '10.0.2.30', 1),
    (11, 24, '2026-04-07 15:00', 'admin', '10.0.2.2', 1),
    (12, 144, '2026-04-07 15:01', 'admin', NULL, 1),
    (13, 73, '2026-04-08 10:00', 'admin', '10.0.2.2', 1);

INSERT INTO auth_event VALUES
    (2, 0, NULL),
    (4, 0, 'EXAMPLE\Auditors');

INSERT INTO entry_event (event_id, entry_path, entry_id, page_part, prop_data) VALUES
    (6, '\Cases\Case 17\Brief.docx', 201, NULL, NULL),
    (8, '\Cases\Case 17\Brief.docx', 201, 2, NULL),
    (9, '\Cases\Case 17\Brief.docx', 201, NULL, '7:Case 17;6:Closed;'),
    (11, '\Cases\Case 9', 202, NULL, NULL),
    (12, '\Cases\Case 9', 202, NULL, NULL),
    (13, '\Cases\Case 17\Brief.docx', 201, NULL, NULL);

INSERT INTO annot_event VALUES
    (10, '\Cases\Case 17\Brief.docx', 10, 1);

INSERT INTO records_event (event_id, event_date) VALUES
    (13, '2033-04-07');

RESET search_path;
