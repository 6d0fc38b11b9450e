-- saveddata: saved quotes and applications (DBType.SavedData); schema only, as sqlite-net maps the classes (ids assigned by the code).

-- quotes, applications and their policy numbers
CREATE TABLE "SavedQuotes" ("Id" integer primary key not null, "data" varchar(4000) not null);
CREATE TABLE "savedPolicies" ("id" integer primary key not null, "quote_id" integer not null, "data" varchar(30000) not null,
  "submit_date" bigint not null, "Status" varchar(50) not null on conflict replace default 'Incomplete');
CREATE TABLE "policies" ("id" integer primary key not null, "savedpolicyid" integer not null, "policy_number" varchar(100) not null);
CREATE TABLE "SavedPages" ("ID" integer primary key not null, "QuoteID" integer, "Data" varchar, "ScreenName" varchar);
CREATE TABLE "SavedBenefits" ("id" integer primary key not null, "data" varchar);

-- agent preferences (dropped and re-created by updateAgentPreferences; read before the first save)
CREATE TABLE "agent_preferences_states" ("id" integer, "AgentCode" varchar, "StateID" integer);
CREATE TABLE "agent_preferences_categories" ("id" integer, "AgentCode" varchar, "CategoryID" integer);
