-- The optimiser's interface database: the contracts it optimises with their use to date, its
-- periods, and its results for each contract and period.
CREATE TABLE OptimiserContracts (
    UtilityRef TEXT PRIMARY KEY,
    UsedToDate REAL NOT NULL DEFAULT 0
);
CREATE TABLE OptimiserPeriods (
    PeriodNo INTEGER PRIMARY KEY,
    StartTime DATETIME NOT NULL,
    EndTime DATETIME NOT NULL
);
CREATE TABLE OptimiserResults (
    UtilityRef TEXT NOT NULL REFERENCES OptimiserContracts (UtilityRef),
    PeriodNo INTEGER NOT NULL REFERENCES OptimiserPeriods (PeriodNo),
    Value REAL NOT NULL DEFAULT 0,
    PRIMARY KEY (UtilityRef, PeriodNo)
);
