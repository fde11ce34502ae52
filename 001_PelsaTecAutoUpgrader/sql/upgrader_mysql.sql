-- PelsaTec.AutoUpgrader: the upgrade database on MySQL/MariaDB (DatabaseType MySQL in UpgraderClient.ini).
-- Columns follow ModelEntity/Model; HID is the auto-increment key DBHelper orders by and leaves out of inserts.

CREATE TABLE IF NOT EXISTS sys_packagetable (
  HID INT AUTO_INCREMENT PRIMARY KEY,
  ISID INT NOT NULL DEFAULT 0,
  SystemName VARCHAR(50),
  VersionNo VARCHAR(50),
  FileVersion VARCHAR(50),
  FileName VARCHAR(200),
  FileType VARCHAR(20),
  FileSize DECIMAL(18,0),
  FileBody LONGBLOB,
  CreationTime DATETIME NULL,
  Remark VARCHAR(500)
);

CREATE TABLE IF NOT EXISTS sys_upgraderversion (
  HID INT AUTO_INCREMENT PRIMARY KEY,
  isid INT NOT NULL DEFAULT 0,
  FileBody LONGBLOB,
  VersionNo VARCHAR(50),
  UploadTime DATETIME NULL,
  UploadUser VARCHAR(50),
  UpgraderName VARCHAR(200)
);

CREATE TABLE IF NOT EXISTS sys_SystemName (
  HID INT AUTO_INCREMENT PRIMARY KEY,
  SystemID VARCHAR(50),
  SystemName VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS sys_log (
  HID INT AUTO_INCREMENT PRIMARY KEY,
  isid INT NOT NULL DEFAULT 0,
  LogType VARCHAR(50),
  LogTime DATETIME NULL,
  LogText VARCHAR(1000),
  PkgFileName VARCHAR(200),
  IPLocal VARCHAR(50),
  IPInterNet VARCHAR(50),
  SystemName VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS sys_UserAdmin (
  HID INT AUTO_INCREMENT PRIMARY KEY,
  UserID VARCHAR(50)
);
