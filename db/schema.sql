-- Tables of the slip verification page (MariaDB; table names are lower-cased, lower_case_table_names=1).
CREATE TABLE nsdl_slips (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  SlipNumber VARCHAR(20) NOT NULL, SlipType VARCHAR(2) NOT NULL, ClientID VARCHAR(8) NOT NULL, DPID VARCHAR(8) NOT NULL,
  TransactionType VARCHAR(30) NOT NULL, NsdlOffline_TransactionType VARCHAR(2) NOT NULL,
  ISIN VARCHAR(12) NOT NULL, Quantity DECIMAL(18,3) NOT NULL, TransactionDate DATETIME NOT NULL, ExecutionDate DATETIME,
  NsdlOffline_MarketType VARCHAR(10) NOT NULL DEFAULT '', SettlementFrom VARCHAR(100) NOT NULL DEFAULT '',
  OtherDPID VARCHAR(100) NOT NULL DEFAULT '', CounterClientID VARCHAR(100) NOT NULL DEFAULT '',
  CMBPID VARCHAR(100) NOT NULL DEFAULT '', SourceCCCMID VARCHAR(100) NOT NULL DEFAULT '',
  CCCMID VARCHAR(100) NOT NULL DEFAULT '', Exchange VARCHAR(100) NOT NULL DEFAULT '',
  NsdlOffline_OtherMarketType VARCHAR(10) NOT NULL DEFAULT '', SettlementTo VARCHAR(100) NOT NULL DEFAULT '',
  CHID VARCHAR(100) NOT NULL DEFAULT '', CMID VARCHAR(100) NOT NULL DEFAULT '', OtherClientID VARCHAR(100) NOT NULL DEFAULT '',
  NSDLDPID VARCHAR(100) NOT NULL DEFAULT '', NSDLClientID VARCHAR(100) NOT NULL DEFAULT '', NSDLSettlement VARCHAR(100) NOT NULL DEFAULT '',
  AcceptReject CHAR(1), RejectedUser INT, RejectReason VARCHAR(200),
  EntryUserRole VARCHAR(30) NOT NULL DEFAULT '', EnteredBy INT NOT NULL, EntryDateTime DATETIME NOT NULL,
  VerifyDateTime DATETIME, VerifiedBy INT, SentBack VARCHAR(100),
  IsHighValue INT NOT NULL DEFAULT 0,
  CdslOffline_NoOfCertificate INT, CdslOffline_DispatchDocID VARCHAR(100), CdslOffline_DispatchName VARCHAR(100),
  CdslOffline_DispatchDate DATETIME, CdslOffline_LockinStatus CHAR(1), CdslOffline_LockinCode VARCHAR(10),
  CdslOffline_LockinRemark VARCHAR(100), CdslOffline_LockinExpiryDate DATETIME
);
CREATE TABLE cdsl_slips LIKE nsdl_slips;
CREATE TABLE master_lockinreasons (LockinReason_Code VARCHAR(10) PRIMARY KEY, LockinReason_Description VARCHAR(50) NOT NULL);
CREATE TABLE tbl_master_company (cmp_internalid VARCHAR(10) PRIMARY KEY, cmp_Name VARCHAR(100) NOT NULL);
CREATE TABLE master_nsdlclients (nsdlclients_benaccountid VARCHAR(8) PRIMARY KEY, NsdlClients_Name VARCHAR(100) NOT NULL,
  NsdlClients_BenAccountCategory INT NOT NULL, nsdlclients_correspondingbpid VARCHAR(8) NOT NULL DEFAULT '');
CREATE TABLE master_nsdlbplist (nsdlbplist_bpid VARCHAR(8) PRIMARY KEY, NsdlBPList_Name VARCHAR(100) NOT NULL,
  NsdlBPList_BPRole INT NOT NULL, nsdlbplist_associatedccid VARCHAR(8) NOT NULL DEFAULT '');
CREATE TABLE master_cdslclients (CDSLCLIENTS_BOID CHAR(16) PRIMARY KEY, CdslClients_Name VARCHAR(100) NOT NULL,
  CDSLCLIENTS_EXCHANGEID VARCHAR(2) NOT NULL DEFAULT '');
CREATE TABLE master_nsdlmarkettypes (NsdlMarketType_CCID VARCHAR(8), NsdlMarketType_dpmcode VARCHAR(10),
  NsdlMarketType_Description VARCHAR(50) NOT NULL, PRIMARY KEY (NsdlMarketType_CCID, NsdlMarketType_dpmcode));
CREATE TABLE master_cdslmarkettypes (CdslMarketTypes_ExchangeID VARCHAR(2), cdslMarketTypes_typeid VARCHAR(10),
  cdslMarketTypes_Description VARCHAR(50) NOT NULL, PRIMARY KEY (CdslMarketTypes_ExchangeID, cdslMarketTypes_typeid));
-- Masters of the edit form's look-ups (Lookup.ashx): ISINs, settlements, CDSL DPs and CDSL clearing members.
CREATE TABLE master_isins (ISIN_Code VARCHAR(12) PRIMARY KEY, ISIN_Name VARCHAR(100) NOT NULL);
CREATE TABLE master_settlements (Settlement_Number VARCHAR(20) PRIMARY KEY, Settlement_Description VARCHAR(50) NOT NULL);
CREATE TABLE master_cdsldps (CdslDPs_DPID CHAR(8) PRIMARY KEY, CdslDPs_Name VARCHAR(100) NOT NULL);
CREATE TABLE master_cdslcms (CdslCMs_BOID CHAR(16) PRIMARY KEY, CdslCMs_CMID VARCHAR(10) NOT NULL, CdslCMs_Name VARCHAR(100) NOT NULL,
  CdslCMs_ExchangeID VARCHAR(2) NOT NULL, CdslCMs_CHID VARCHAR(10) NOT NULL);
