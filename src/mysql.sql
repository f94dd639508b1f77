-- Brilator KMS database for MySQL / MariaDB.
-- Read by VersionDao.CreateDataBase through CommonDao.GetSqlScript: each statement ends with a line GO.
-- No DELIMITER lines (the statements go one by one to the server) and no @ or ? anywhere (MySql.Data reads them as parameters).

-- ===== Version =====

CREATE TABLE SYS_CONF (
    CONFID INT NOT NULL PRIMARY KEY
)
GO

INSERT INTO SYS_CONF (CONFID) VALUES (1)
GO

-- ===== Branches, employees, administrators =====

CREATE TABLE KQZ_BRCH (
    BRCHID BIGINT NOT NULL PRIMARY KEY,
    BRCHNAME VARCHAR(100) NOT NULL,
    PARENTID BIGINT NOT NULL DEFAULT 0
)
GO

-- the special branches of BranchInfo: UNCLASSED_ID, RECYCLE_ID, Delete_ID
INSERT INTO KQZ_BRCH (BRCHID, BRCHNAME, PARENTID) VALUES (1, '未分类', 0), (2, '回收站', 0), (3, '已删除', 0)
GO

CREATE TABLE KQZ_EMPLOYEE (
    EMPLOYEEID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    BRCHID BIGINT NOT NULL,
    EMPLOYEECODE VARCHAR(16) NOT NULL,
    REALEMPLOYEECODE VARCHAR(30),
    EMPLOYEENAME VARCHAR(250) NOT NULL DEFAULT '',
    GENDER SMALLINT,
    BIRTHDAY DATETIME,
    NATION VARCHAR(30),
    NATIVEPLACE VARCHAR(100),
    ZHENGZHI VARCHAR(30),
    MARITALSTATUS SMALLINT,
    HEALTH VARCHAR(30),
    TITLE VARCHAR(50),
    APOSITION VARCHAR(50),
    EDUCATION VARCHAR(30),
    SCHOOL VARCHAR(100),
    GRADUATION DATETIME,
    WORKPHONE VARCHAR(30),
    ENROLLDATE DATETIME,
    PRIVILEGE SMALLINT,
    PHOTO LONGBLOB,
    IDCARD VARCHAR(30),
    ADDRHOME VARCHAR(200),
    CARDCODE VARCHAR(30),
    MOBILE VARCHAR(30),
    ISCHECK SMALLINT NOT NULL DEFAULT 1,
    ONRULE SMALLINT NOT NULL DEFAULT 0,
    OFFRULE SMALLINT NOT NULL DEFAULT 0,
    CANOVERTIME SMALLINT NOT NULL DEFAULT 0,
    HAVEFESTA SMALLINT,
    DEVTYPE SMALLINT,
    HDCPINFO LONGBLOB,
    REGISTERTYPE SMALLINT,
    COMMENT VARCHAR(200),
    EMPLOYEELOGPWD VARCHAR(50),
    DEVTYPESTR VARCHAR(50),
    CHECKTYPE SMALLINT,
    OPENDOORTYPE SMALLINT,
    MODELNUM SMALLINT,
    HAVEPWD SMALLINT,
    BEGINATTDATE DATETIME,
    ENDATTDATE DATETIME
)
GO

CREATE TABLE KQZ_STAFF_DEFINITION (
    DEF_FIELD_ID BIGINT NOT NULL PRIMARY KEY,
    DEF_FIELD_NAME VARCHAR(100) NOT NULL,
    DEF_FIELD_TYPE SMALLINT
)
GO

CREATE TABLE KQZ_STAFF_ADDITION (
    ADD_FIELD_ID BIGINT NOT NULL,
    ADD_STAFFID BIGINT NOT NULL,
    ADD_FIELD_DETAILS VARCHAR(200),
    PRIMARY KEY (ADD_FIELD_ID, ADD_STAFFID)
)
GO

-- the branches an administrator may see
CREATE TABLE KQZ_ADMINBRCH (
    HWADMINID INT NOT NULL,
    BRCHID BIGINT NOT NULL,
    PRIMARY KEY (HWADMINID, BRCHID)
)
GO

-- ===== Devices, device administrators, system log =====

-- the attendance devices (terminals); DevDao gives the ID (max + 1)
CREATE TABLE KQZ_DEVINFO (
    DEVID BIGINT NOT NULL PRIMARY KEY,
    DEVNAME VARCHAR(100) NOT NULL,
    DEVTYPESTR VARCHAR(50),
    DEVCLASS SMALLINT NOT NULL DEFAULT 0,
    COMMTYPE SMALLINT NOT NULL DEFAULT 0,
    IPADDRESS VARCHAR(64),
    COMPORT SMALLINT NOT NULL DEFAULT 0,
    BAUD INT NOT NULL DEFAULT 0,
    DEVPWD VARCHAR(50),
    MASK VARCHAR(64),
    GATEWAY VARCHAR(64),
    MAC VARCHAR(64),
    SERIAL VARCHAR(64),
    EDITION VARCHAR(64),
    VOLUME VARCHAR(64),
    LASTRCDTIME DATETIME
)
GO

-- the device administrator groups, keyed in practice by their code
CREATE TABLE KQZ_DEV_ADMIN (
    DEVADMINID BIGINT NOT NULL PRIMARY KEY,
    DEVADMINCODE VARCHAR(50) NOT NULL,
    DEVADMINNAME VARCHAR(100) NOT NULL,
    ADMININFO LONGBLOB,
    COMMENT VARCHAR(200),
    DEVADMINTYPE SMALLINT NOT NULL DEFAULT 0,
    DEVTYPESTR VARCHAR(50)
)
GO

-- the system's administrators (PRIVILEGE: ADMIN_PRVG)
CREATE TABLE KQZ_ADMIN (
    HWADMINID INT NOT NULL PRIMARY KEY,
    PRIVILEGE SMALLINT NOT NULL
)
GO

-- the devices each administrator may use
CREATE TABLE KQZ_ADMINDEVICE (
    ADMINID INT NOT NULL,
    DEVID BIGINT NOT NULL,
    PRIMARY KEY (ADMINID, DEVID),
    FOREIGN KEY (DEVID) REFERENCES KQZ_DEVINFO (DEVID) ON DELETE CASCADE
)
GO

-- grants a new device to administrators: iadminid holds their IDs, four digits each
CREATE PROCEDURE PRO_ADDADMIN_TO_ADMINDEVICE(IN iadminid VARCHAR(4000), IN ideviceid INT)
BEGIN
    DECLARE i INT DEFAULT 1;
    DECLARE vadminid INT;
    WHILE i + 3 <= CHAR_LENGTH(iadminid) DO
        SET vadminid = CAST(SUBSTRING(iadminid, i, 4) AS SIGNED);
        IF NOT EXISTS (SELECT 1 FROM KQZ_ADMINDEVICE WHERE ADMINID = vadminid AND DEVID = ideviceid) THEN
            INSERT INTO KQZ_ADMINDEVICE (ADMINID, DEVID) VALUES (vadminid, ideviceid);
        END IF;
        SET i = i + 4;
    END WHILE;
END
GO

CREATE TABLE KZQ_LOG (
    LOGID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    LOGTIME DATETIME NOT NULL,
    LOGTYPE SMALLINT NOT NULL,
    LOGDETAIL VARCHAR(512) NOT NULL,
    RESERVED1 VARCHAR(100),
    RESERVED2 VARCHAR(100)
)
GO

-- ===== Attendance rules =====

-- ===== Periods and shifts =====

-- the library of normal time periods (IsWorkPeriod: OVERTIMESTATUS; the span columns in minutes; Color: ARGB)
CREATE TABLE kqz_Period (
    PeriodID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PeriodName VARCHAR(100) NOT NULL,
    IsWorkPeriod SMALLINT NOT NULL DEFAULT 0,
    PeriodBegin DATETIME NOT NULL,
    PeriodEnd DATETIME NOT NULL,
    BeginSpanBegin SMALLINT NOT NULL DEFAULT 0,
    BeginSpanEnd SMALLINT NOT NULL DEFAULT 0,
    EndSpanBegin SMALLINT NOT NULL DEFAULT 0,
    EndSpanEnd SMALLINT NOT NULL DEFAULT 0,
    PeriodWorkTime SMALLINT NOT NULL DEFAULT 0,
    PeriodBeginChk SMALLINT NOT NULL DEFAULT 0,
    PeriodEndChk SMALLINT NOT NULL DEFAULT 0,
    Color INT NOT NULL DEFAULT 0
)
GO

-- normal shifts (ShiftID first: Shift_GetAll groups the rows by the first column)
CREATE TABLE kqz_shift (
    ShiftID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ShiftName VARCHAR(100) NOT NULL,
    ShortName VARCHAR(50) NOT NULL,
    BeginTime DATETIME NOT NULL,
    FestaID INT NOT NULL DEFAULT 0,
    WeekendID INT NOT NULL DEFAULT 0,
    Period SMALLINT NOT NULL,
    PeriodUnit SMALLINT NOT NULL,
    IsAutoOvertime SMALLINT NOT NULL DEFAULT 0,
    IsFromOffduty SMALLINT NOT NULL DEFAULT 0,
    DelayTime SMALLINT NOT NULL DEFAULT 0,
    IsLeak2Absent SMALLINT NOT NULL DEFAULT 0,
    absent2HalfDay SMALLINT NOT NULL DEFAULT 0,
    absent2Day SMALLINT NOT NULL DEFAULT 0,
    Comment VARCHAR(200) NOT NULL,
    CheckAutoOvertime SMALLINT NOT NULL DEFAULT 0,
    Span_midnight SMALLINT NOT NULL DEFAULT 0
)
GO

-- the periods of a normal shift, one row a period a day of the cycle (ShiftOrder: the day, from 0)
CREATE TABLE R_Shift_Prd (
    ShiftID BIGINT NOT NULL,
    ShiftOrder SMALLINT NOT NULL,
    PeriodID BIGINT NOT NULL
)
GO

-- sign-in shifts (ShiftSID first, as for kqz_shift)
CREATE TABLE kqz_shiftSignin (
    ShiftSID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ShiftSName VARCHAR(100) NOT NULL,
    ShortSName VARCHAR(50) NOT NULL,
    FestaID INT NOT NULL DEFAULT 0,
    WeekendID INT NOT NULL DEFAULT 0,
    WorkTime SMALLINT NOT NULL DEFAULT 0,
    Pattern SMALLINT NOT NULL DEFAULT 0,
    BeginTime DATETIME NOT NULL,
    EndTime DATETIME NOT NULL,
    `Interval` SMALLINT NOT NULL DEFAULT 0,
    Span SMALLINT NOT NULL DEFAULT 0,
    Comment VARCHAR(200) NOT NULL,
    Span_midnight SMALLINT NOT NULL DEFAULT 0
)
GO

-- the periods of a sign-in shift (ShiftID: kqz_shiftSignin.ShiftSID)
CREATE TABLE kqz_Period_signin (
    PeriodSID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PeriodSName VARCHAR(100) NOT NULL,
    ShiftID BIGINT NOT NULL,
    PeriodBegin DATETIME NOT NULL,
    PeriodEnd DATETIME NOT NULL,
    Color INT NOT NULL DEFAULT 0
)
GO

-- sum shifts (StatMode: LOGPATTERN)
CREATE TABLE kqz_shiftSum (
    ShiftSumID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ShiftSumName VARCHAR(100) NOT NULL,
    ShortSumName VARCHAR(50) NOT NULL,
    FestaID INT NOT NULL DEFAULT 0,
    WeekendID INT NOT NULL DEFAULT 0,
    StatMode SMALLINT NOT NULL DEFAULT 0,
    OnWorkTime SMALLINT NOT NULL DEFAULT 0,
    MaxWorkTime SMALLINT NOT NULL DEFAULT 0,
    NPercent SMALLINT NOT NULL DEFAULT 100,
    FPercent SMALLINT NOT NULL DEFAULT 100,
    WPercent SMALLINT NOT NULL DEFAULT 100,
    Comment VARCHAR(200) NOT NULL,
    Span_midnight SMALLINT NOT NULL DEFAULT 0
)
GO

-- the decomposition periods of a sum shift (Comment: the period's name)
CREATE TABLE kqz_Sum_DecPeriod (
    ShiftSumID BIGINT NOT NULL,
    BeginTime DATETIME NOT NULL,
    EndTime DATETIME NOT NULL,
    Comment VARCHAR(200) NOT NULL
)
GO

-- shift arrangements: EMPLOYEEID is an employee (IS4BRCH 0) or a branch (1 the branch pool, 2 its default);
-- SHIFTTYPE -1 or 0 normal, 1 sign-in, 2 sum
CREATE TABLE kqz_arrange (
    ID BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    EMPLOYEEID BIGINT NOT NULL,
    IS4BRCH SMALLINT NOT NULL DEFAULT 0,
    SHIFTTYPE SMALLINT NOT NULL,
    BEGINPERIOD SMALLINT NOT NULL DEFAULT 0,
    SHIFTID BIGINT NOT NULL,
    BEGINPERIODDATE DATETIME,
    SHIFTBEGINTIME DATETIME,
    SHIFTENDTIME DATETIME,
    ISDEFAULT SMALLINT
)
GO

-- the employees arranged to each shift (their own arrangements)
CREATE VIEW kqz_view_arrange_employee AS
SELECT E.EMPLOYEEID, E.EMPLOYEECODE, E.EMPLOYEENAME, E.BRCHID, A.SHIFTID, A.SHIFTTYPE
FROM kqz_arrange A INNER JOIN KQZ_EMPLOYEE E ON E.EMPLOYEEID = A.EMPLOYEEID
WHERE A.IS4BRCH = 0
GO

-- results a removed shift takes with it (the attendance results section completes them)
CREATE TABLE kqz_resultPeriod (
    PeriodID BIGINT NOT NULL
)
GO

CREATE TABLE kqz_resultSignin (
    PeriodSID BIGINT NOT NULL
)
GO

CREATE TABLE kqz_resultSum (
    resultSumID BIGINT NOT NULL
)
GO

-- saves a period from the shift editor: updates the period PeriodID when it exists, otherwise adds it;
-- RESULT gives the period's ID
CREATE PROCEDURE Pro_Change_Period(IN PeriodID BIGINT, IN PeriodName VARCHAR(100), IN IsWorkPeriod SMALLINT,
    IN PeriodBegin DATETIME, IN PeriodEnd DATETIME, IN BeginSpanBegin SMALLINT, IN BeginSpanEnd SMALLINT,
    IN EndSpanBegin SMALLINT, IN EndSpanEnd SMALLINT, IN PeriodWorkTime SMALLINT, IN PeriodBeginChk SMALLINT,
    IN PeriodEndChk SMALLINT, IN Color INT, OUT RESULT BIGINT)
BEGIN
    IF EXISTS (SELECT 1 FROM kqz_Period P WHERE P.PeriodID = PeriodID) THEN
        UPDATE kqz_Period P SET P.PeriodName = PeriodName, P.IsWorkPeriod = IsWorkPeriod, P.PeriodBegin = PeriodBegin,
            P.PeriodEnd = PeriodEnd, P.BeginSpanBegin = BeginSpanBegin, P.BeginSpanEnd = BeginSpanEnd,
            P.EndSpanBegin = EndSpanBegin, P.EndSpanEnd = EndSpanEnd, P.PeriodWorkTime = PeriodWorkTime,
            P.PeriodBeginChk = PeriodBeginChk, P.PeriodEndChk = PeriodEndChk, P.Color = Color
        WHERE P.PeriodID = PeriodID;
        SET RESULT = PeriodID;
    ELSE
        INSERT INTO kqz_Period (PeriodName, IsWorkPeriod, PeriodBegin, PeriodEnd, BeginSpanBegin, BeginSpanEnd,
            EndSpanBegin, EndSpanEnd, PeriodWorkTime, PeriodBeginChk, PeriodEndChk, Color)
        VALUES (PeriodName, IsWorkPeriod, PeriodBegin, PeriodEnd, BeginSpanBegin, BeginSpanEnd,
            EndSpanBegin, EndSpanEnd, PeriodWorkTime, PeriodBeginChk, PeriodEndChk, Color);
        SET RESULT = LAST_INSERT_ID();
    END IF;
END
GO

-- ===== Shift arrangements =====

-- ===== Adjustments =====

-- ===== Punch-card records =====

-- ===== Attendance results =====

-- ===== Reports =====

-- ===== Report designer =====
