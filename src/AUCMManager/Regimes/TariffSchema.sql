-- The tariff database: contracts (values in their display unit), their tiers, the tiers'
-- prices ("tier.regime") and the regimes those prices apply in.
CREATE TABLE tblContracts (
    UtilityRef TEXT PRIMARY KEY,
    DisplayUnit TEXT NOT NULL DEFAULT '',
    UsedToDate REAL NOT NULL DEFAULT 0,
    Forecast REAL NOT NULL DEFAULT 0
);
CREATE TABLE Tiers (
    TierID TEXT PRIMARY KEY,
    UtilityRef TEXT NOT NULL REFERENCES tblContracts (UtilityRef),
    MinUsage REAL NOT NULL DEFAULT 0,
    MaxUsage REAL NOT NULL DEFAULT 0,
    ContractType TEXT NOT NULL DEFAULT ''
);
CREATE TABLE tblRegimes (
    RegimeID TEXT PRIMARY KEY,
    WorkingDaysText TEXT NOT NULL DEFAULT '(any)',
    FromSeason INTEGER NOT NULL DEFAULT 0,
    ToSeason INTEGER NOT NULL DEFAULT 0,
    FromNatHols TEXT NOT NULL DEFAULT '(any)',
    ToNatHols TEXT NOT NULL DEFAULT '(any)',
    TimePeriodOfDay TEXT NOT NULL DEFAULT '(any)',
    FromHourOfDay INTEGER NOT NULL DEFAULT 0,
    ToHourOfDay INTEGER NOT NULL DEFAULT 0,
    DayType TEXT NOT NULL DEFAULT '(any)',
    DayOfWeek TEXT NOT NULL DEFAULT '(any)',
    Description TEXT NOT NULL DEFAULT '',
    StartMonth TEXT NOT NULL DEFAULT 'Jan',
    StartDay INTEGER NOT NULL DEFAULT 1,
    StartTime TEXT NOT NULL DEFAULT '00:00:00',
    StartWeekNo INTEGER NOT NULL DEFAULT 0,
    StartDayOfWeek TEXT NOT NULL DEFAULT '(any)',
    EndMonth TEXT NOT NULL DEFAULT 'Dec',
    EndDay INTEGER NOT NULL DEFAULT 31,
    EndTime TEXT NOT NULL DEFAULT '23:59:59',
    EndWeekNo INTEGER NOT NULL DEFAULT 0,
    EndDayOfWeek TEXT NOT NULL DEFAULT '(any)'
);
CREATE TABLE tblTierPrices (
    ID TEXT PRIMARY KEY,
    TierID TEXT NOT NULL REFERENCES Tiers (TierID),
    Price REAL NOT NULL DEFAULT 0,
    Precedence INTEGER NOT NULL DEFAULT 0,
    Legend TEXT NOT NULL DEFAULT ''
);
CREATE TABLE tblTierPriceRegime (
    ID TEXT NOT NULL REFERENCES tblTierPrices (ID),
    TierID TEXT NOT NULL,
    RegimeID TEXT NOT NULL REFERENCES tblRegimes (RegimeID),
    PRIMARY KEY (TierID, RegimeID)
);
