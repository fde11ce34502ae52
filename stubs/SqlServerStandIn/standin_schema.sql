-- Helper objects for the SQL Server stand-in, loaded into the MariaDB database that the stand-in serves:
-- SQL Server's sysobjects (meta_GetTableNames) and master..sysdatabases (meta_GetDatabaseList, rewritten to master.sysdatabases).

CREATE OR REPLACE VIEW sysobjects AS
  SELECT TABLE_NAME AS name, CASE TABLE_TYPE WHEN 'VIEW' THEN 'V' ELSE 'U' END AS xtype
  FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE();

CREATE DATABASE IF NOT EXISTS master;

CREATE OR REPLACE VIEW master.sysdatabases AS
  SELECT SCHEMA_NAME AS name, 5 AS dbid, 0 AS status, 0 AS status2 FROM information_schema.SCHEMATA
  WHERE SCHEMA_NAME NOT IN ('information_schema', 'mysql', 'performance_schema', 'sys', 'master');
