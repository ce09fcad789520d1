-- Schema of the site's SQLite database (SQLite stands in for SQL Server); run.sh makes site.db from it.
CREATE TABLE "User" (
    Id bigint NOT NULL PRIMARY KEY,
    name varchar(50) NOT NULL,
    surname varchar(50) NOT NULL,
    loginName varchar(30) NOT NULL,
    email varchar(70) NOT NULL,
    password varchar(68) NOT NULL,
    Avatar blob,
    MemberShip int NOT NULL
);

CREATE TABLE Weapon (
    Name varchar(20) NOT NULL,
    Rare varchar(20) NOT NULL,
    CPU char(3) NOT NULL,
    IsActiveAttackType bit NOT NULL,
    IsAbilityAttackType bit NOT NULL,
    Target varchar(8) NOT NULL,
    Range char(4) NOT NULL,
    DamageType varchar(10) NOT NULL,
    Speed varchar(10) NOT NULL,
    ActiveRecharge varchar(8) NOT NULL,
    AbilityRecharge varchar(8) NOT NULL,
    Penetration varchar(4) NOT NULL,
    Energy char(4) NOT NULL,
    "ActiveDamage/repair" char(10) NOT NULL,
    AbilityDamage char(10) NOT NULL,
    AOE varchar(4),
    Armor char(3),
    Icon blob,
    PRIMARY KEY (Name, Rare)
);

CREATE TABLE Ship (
    shipId int NOT NULL PRIMARY KEY,
    name varchar(20),
    "class" varchar(20),
    shield char(7) NOT NULL,
    "shield/sec" char(3) NOT NULL,
    armor char(7) NOT NULL,
    weapons char(1) NOT NULL,
    fittings char(1) NOT NULL,
    rigging char(1) NOT NULL,
    cells char(1) NOT NULL,
    cpu char(5) NOT NULL,
    energy char(5) NOT NULL,
    "energy/sec" char(3) NOT NULL,
    "speed/move" char(4) NOT NULL,
    "speed/turn" char(4) NOT NULL,
    impactRange char(4),
    energyRange char(4),
    explosiveRange char(4),
    repairStrength char(4),
    impactDamage char(4),
    energyDamage char(4),
    explosiveDamage char(4),
    tier char(2),
    iconV blob,
    iconH blob,
    description char(255)
);

CREATE TABLE Fitting (
    id int NOT NULL PRIMARY KEY,
    name varchar(20) NOT NULL,
    rare varchar(20) NOT NULL,
    cpu char(3) NOT NULL,
    attackType varchar(10),
    isActiveType char(1),
    isPassiveType char(1),
    isAbilityType char(1),
    armor varchar(6),
    shield varchar(6),
    target varchar(5),
    range char(2),
    repairDamage char(5),
    energy char(4),
    recharge varchar(6),
    abilityRecharge varchar(6),
    icon blob
);

CREATE TABLE Ships (
    Id int NOT NULL PRIMARY KEY,
    shipId int NOT NULL,
    WeaponName1 varchar(20),
    WeaponRare1 varchar(20),
    WeaponName2 varchar(20),
    WeaponRare2 varchar(20),
    WeaponName3 varchar(20),
    WeaponRare3 varchar(20),
    WeaponName4 varchar(20),
    WeaponRare4 varchar(20),
    WeaponName5 varchar(20),
    WeaponRare5 varchar(20),
    Fitting1 int,
    Fitting2 int,
    Fitting3 int,
    Fitting4 int,
    Fitting5 int
);

CREATE TABLE Fleets (
    FleetId bigint NOT NULL PRIMARY KEY,
    UserId bigint NOT NULL,
    ShipIdOne int,
    ShipIdTwo int,
    ShipIdThree int
);

-- Placeholder catalogue: nothing in the site adds ships or fittings.
INSERT INTO Ship (shipId, name, "class", shield, "shield/sec", armor, weapons, fittings, rigging, cells, cpu, energy, "energy/sec", "speed/move", "speed/turn", tier) VALUES
    (1, 'Ship One', 'Frigate', '1000', '10', '800', '2', '2', '1', '1', '100', '500', '5', '300', '60', '1'),
    (2, 'Ship Two', 'Destroyer', '2000', '20', '1600', '3', '3', '2', '2', '200', '1000', '10', '250', '45', '2'),
    (3, 'Ship Three', 'Cruiser', '4000', '40', '3200', '4', '4', '3', '3', '400', '2000', '20', '200', '30', '3');

INSERT INTO Fitting (id, name, rare, cpu, attackType, isActiveType, isPassiveType, isAbilityType, armor, shield, energy) VALUES
    (1, 'Fitting One', 'Common', '10', 'none', '0', '1', '0', '100', '100', '10');
