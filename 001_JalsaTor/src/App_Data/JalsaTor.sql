-- The site's database, as SQLite DDL; the start (SqlServerStandIn.exe --init) makes JalsaTor.sqlite from it.
-- User ids (AutorID, VytvorilID) hold the membership ProviderUserKey as text (a Guid).
-- 0 in PripojenyZavodID, PrirazenyJezdecID, PrirazenySpolujezdecID and SpolujezdecID means "none":
-- the code switches the named foreign key off (ALTER TABLE … NOCHECK CONSTRAINT) for those saves.
CREATE TABLE Clanky (
    ClanekID integer PRIMARY KEY AUTOINCREMENT,
    Nadpis nvarchar(200),
    TextZacatek ntext,
    TextPokracovani ntext,
    Typ int,
    Schvaleno bit,
    Komentare bit,
    AutorID uniqueidentifier,
    DatumCas datetime
);
CREATE TABLE KomentarKniha (
    PrispevekID integer PRIMARY KEY AUTOINCREMENT,
    AutorID uniqueidentifier,
    Datum datetime,
    Obsah ntext,
    KomentarNeboKniha bit,
    Reakce bit,
    ReakceNaID int,
    ClanekID int
);
CREATE TABLE JezdecSpolujezdec (
    JezdecSpolujezdecID integer PRIMARY KEY AUTOINCREMENT,
    Jmeno nvarchar(50),
    Prijmeni nvarchar(50),
    Role int,
    DatumNarozeni datetime,
    Info ntext,
    Enabled bit DEFAULT 1
);
CREATE TABLE Auto (
    AutoID integer PRIMARY KEY AUTOINCREMENT,
    Znacka nvarchar(50),
    Model nvarchar(50),
    Info ntext,
    Enabled bit DEFAULT 1
);
CREATE TABLE Zavod (
    ZavodID integer PRIMARY KEY AUTOINCREMENT,
    Nazev nvarchar(100),
    DatumOd datetime,
    DatumDo datetime,
    Typ int,
    Enabled bit DEFAULT 1
);
CREATE TABLE Galerie (
    GalerieID integer PRIMARY KEY AUTOINCREMENT,
    VytvorilID uniqueidentifier,
    Vytvoreno datetime,
    Typ bit,
    JmenoGalerie nvarchar(100),
    PripojenyZavodID int CONSTRAINT FK_Galerie_Zavod REFERENCES Zavod (ZavodID),
    Slozka nvarchar(150),
    Format bit
);
CREATE TABLE Fotografie (
    GalerieID int,
    PrirazenyJezdecID int CONSTRAINT FK_Fotografie_JezdecSpolujezdec REFERENCES JezdecSpolujezdec (JezdecSpolujezdecID),
    PrirazenySpolujezdecID int CONSTRAINT FK_Fotografie_JezdecSpolujezdec1 REFERENCES JezdecSpolujezdec (JezdecSpolujezdecID),
    Komentar nvarchar(100),
    JmenoSouboru nvarchar(100)
);
CREATE TABLE Vysledek (
    VysledekID integer PRIMARY KEY AUTOINCREMENT,
    ZavodID int CONSTRAINT FK_Vysledek_Zavod REFERENCES Zavod (ZavodID),
    JezdecID int CONSTRAINT FK_Vysledek_JezdecSpolujezdec REFERENCES JezdecSpolujezdec (JezdecSpolujezdecID),
    SpolujezdecID int CONSTRAINT FK_Vysledek_JezdecSpolujezdec1 REFERENCES JezdecSpolujezdec (JezdecSpolujezdecID),
    AutoID int CONSTRAINT FK_Vysledek_Auto REFERENCES Auto (AutoID),
    Dokonceno bit,
    UmisteniTrida int,
    UmisteniCelkove int,
    Poznamka nvarchar(200)
);
