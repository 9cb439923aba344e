-- Tables of database ElmeRaTCS, with the columns that the program reads.
-- MoldCode_Scan holds the location tree: process -> sector -> line -> level (Depth 'D').
-- A level row names the mold in its slot (Mold_No) and, for a mounted mold, its Mold_Info.Oid
-- (Mold_Main_Oid, else '').
CREATE TABLE dbo.MoldCode_Scan (
    Oid VARCHAR(100),
    Parent_Oid VARCHAR(100),
    Code VARCHAR(100),
    Code_Name VARCHAR(100),
    Depth VARCHAR(10),
    Mold_No VARCHAR(100),
    Mold_Main_Oid VARCHAR(100)
);

-- The molds scanned into slots.
CREATE TABLE dbo.Mold_Scan (
    Mold_No VARCHAR(100),
    Model VARCHAR(100),
    Part_Name VARCHAR(200)
);

-- The registered molds.
CREATE TABLE dbo.Mold_Info (
    Oid VARCHAR(100),
    Mold_No VARCHAR(100),
    Model VARCHAR(100),
    Part_Name VARCHAR(200),
    Team_Name VARCHAR(100),
    Process_Code_Name VARCHAR(100)
);
