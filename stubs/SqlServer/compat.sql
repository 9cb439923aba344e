-- Run once on the stand-in's PostgreSQL database, so that the program's T-SQL runs unchanged.
CREATE SCHEMA dbo;

-- ISNULL(a, b) of T-SQL.
CREATE FUNCTION isnull(text, text) RETURNS text AS 'SELECT coalesce($1, $2)' LANGUAGE sql IMMUTABLE;

-- String concatenation with + of T-SQL.
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

-- COLLATE Latin1_General_CS_AI: accents ignored in comparisons.
CREATE COLLATION latin1_general_cs_ai (provider = icu, locale = 'und-u-ks-level1-kc-true', deterministic = false);
