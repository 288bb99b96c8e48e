-- T-SQL functions the page's SQL uses, and the three procedures of the slip verification page (MariaDB).
DELIMITER //
CREATE FUNCTION len(s TEXT) RETURNS INT DETERMINISTIC RETURN CHAR_LENGTH(RTRIM(s))//
CREATE FUNCTION getdate() RETURNS DATETIME NOT DETERMINISTIC RETURN NOW()//
CREATE FUNCTION MarketTypeText(cdsl BOOL, code VARCHAR(10)) RETURNS VARCHAR(50) READS SQL DATA
RETURN IFNULL(IF(cdsl, (SELECT cdslMarketTypes_Description FROM master_cdslmarkettypes WHERE cdslMarketTypes_typeid = code LIMIT 1),
  (SELECT NsdlMarketType_Description FROM master_nsdlmarkettypes WHERE NsdlMarketType_dpmcode = code LIMIT 1)), '')//

-- Result 0: the slips entered on @date; result 1: the unverified ones as SlipText/SlipValue/Slip, or the report rows.
CREATE PROCEDURE Fetch_SingleCapturing_Verification(`date` DATETIME, WhichRecord VARCHAR(20), WhichDp VARCHAR(10))
BEGIN
  SET @c = IF(WhichDp = 'NSDL', '0', '1'),
    @w = CONCAT(' FROM ', IF(WhichDp = 'NSDL', 'nsdl_slips', 'cdsl_slips'),
      ' WHERE DATE(EntryDateTime) = ? AND SentBack IS NULL AND CASE ?',
      ' WHEN ''MatchedRecord'' THEN AcceptReject IS NULL AND VerifyDateTime IS NULL',
      ' WHEN ''AcceptedRecord'' THEN AcceptReject IS NULL WHEN ''RejectedRecord'' THEN AcceptReject = ''R''',
      ' WHEN ''NotVerifyRecord'' THEN VerifyDateTime IS NULL ELSE 1 END');
  PREPARE q FROM CONCAT('SELECT ID, SlipNumber, SlipType, ClientID, DPID, TransactionType, NsdlOffline_TransactionType,',
    ' ISIN, Quantity, TransactionDate, ExecutionDate, MarketTypeText(', @c, ', NsdlOffline_MarketType) MarketType,',
    ' NsdlOffline_MarketType, SettlementFrom, OtherDPID, CounterClientID, SUBSTRING(CounterClientID, 9, 8) OtherBenID, CMBPID, SourceCCCMID, CCCMID, Exchange,',
    ' MarketTypeText(', @c, ' OR NsdlOffline_TransactionType IN (''31'', ''32''), NsdlOffline_OtherMarketType) OtherMarketType,',
    ' NsdlOffline_OtherMarketType, SettlementTo, CHID, IF(AcceptReject = ''R'', ''Reject'', ''Accept'') AcceptReject,',
    ' RejectReason, EntryUserRole, EnteredBy, VerifyDateTime, VerifiedBy, IsHighValue, CdslOffline_NoOfCertificate,',
    ' CdslOffline_DispatchDocID, CdslOffline_DispatchName, CdslOffline_DispatchDate, CdslOffline_LockinStatus,',
    ' IF(CdslOffline_LockinCode > '''', CONCAT(IFNULL((SELECT LockinReason_Description FROM master_lockinreasons',
    ' WHERE LockinReason_Code = CdslOffline_LockinCode), ''''), ''['', CdslOffline_LockinCode, '']''), '''') CdslOffline_LockinCode,',
    ' CdslOffline_LockinRemark, CdslOffline_LockinExpiryDate', @w, ' ORDER BY ID');
  EXECUTE q USING DATE(`date`), WhichRecord;
  IF WhichRecord = 'ReportRecord' THEN
    PREPARE q FROM CONCAT('SELECT SlipNumber, ClientID, TransactionType, ISIN, Quantity, IF(VerifyDateTime IS NOT NULL,',
      ' ''Verified'', IF(AcceptReject = ''R'', ''Rejected'', ''Accepted'')) Status', @w, ' ORDER BY ID');
  ELSE
    PREPARE q FROM CONCAT('SELECT CONCAT(SlipNumber, '' ['', ClientID, '']'') SlipText,',
      ' CONCAT_WS(''+'', SlipNumber, SlipType, ClientID, DPID) SlipValue, CONCAT_WS(''+'', SlipNumber, SlipType, ClientID, DPID) Slip,',
      ' EntryUserRole', @w, ' AND VerifyDateTime IS NULL ORDER BY ID');
  END IF;
  EXECUTE q USING DATE(`date`), WhichRecord;
END//

-- @doc lists slips (SlipNumber, SlipType, BenID, DPID): 'VerifyAll' verifies them; 'ReEnterSlip' returns the slip and sends it back.
CREATE PROCEDURE Verify_DeliveryInstruction_Verification(doc LONGTEXT, WhichDP VARCHAR(10), VerifierUserID VARCHAR(20),
  WhichQuery VARCHAR(20), EntryUserRole VARCHAR(100))
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE k LONGTEXT DEFAULT '|';
  DECLARE p VARCHAR(60);
  WHILE i <= ExtractValue(doc, 'count(/NewDataSet/Update_NsdlOffline)') DO
    SET p = CONCAT('/NewDataSet/Update_NsdlOffline[', i, ']/');
    SET k = CONCAT(k, ExtractValue(doc, CONCAT(p, 'SlipNumber')), '+', ExtractValue(doc, CONCAT(p, 'SlipType')), '+',
      ExtractValue(doc, CONCAT(p, 'BenID')), '+', ExtractValue(doc, CONCAT(p, 'DPID')), '|'), i = i + 1;
  END WHILE;
  SET @t = IF(WhichDP = 'NSDL', 'nsdl_slips', 'cdsl_slips'),
    @w = ' WHERE SentBack IS NULL AND LOCATE(CONCAT(''|'', SlipNumber, ''+'', SlipType, ''+'', ClientID, ''+'', DPID, ''|''), ?) > 0';
  IF WhichQuery = 'ReEnterSlip' THEN
    PREPARE q FROM CONCAT('SELECT * FROM ', @t, @w);
    EXECUTE q USING k;
    PREPARE q FROM CONCAT('SELECT SlipType, SlipNumber, EnteredBy FROM ', @t, @w, ' LIMIT 1');
    EXECUTE q USING k;
    PREPARE q FROM CONCAT('UPDATE ', @t, ' SET SentBack = ?', @w);
    EXECUTE q USING IFNULL(EntryUserRole, ''), k;
  ELSE
    PREPARE q FROM CONCAT('UPDATE ', @t, ' SET VerifiedBy = ?, VerifyDateTime = NOW()', @w, ' AND VerifyDateTime IS NULL');
    EXECUTE q USING VerifierUserID, k;
  END IF;
END//

-- Saves the edit form of slip @RecordID of @DP's table; rows affected.
CREATE PROCEDURE Update_DeliveryInstruction_Verification(DP VARCHAR(10), RecordID INT, MarketFromValue VARCHAR(100),
  SettlementFrom VARCHAR(100), CMBPID VARCHAR(100), Exchange VARCHAR(100), OtherDPID VARCHAR(100), OtherClientID VARCHAR(100),
  MarketToValue VARCHAR(100), SettlementTo VARCHAR(100), ISIN VARCHAR(100), QTY VARCHAR(30), TransactionDate DATETIME,
  ExecutionDate DATETIME, CounterClientId VARCHAR(100), NSDLDPID VARCHAR(100), NSDLClientid VARCHAR(100),
  NSDLSettlement VARCHAR(100), EntryProfileType VARCHAR(100), EntryUser VARCHAR(100), CMID VARCHAR(100),
  ClearingHouseID VARCHAR(100), AcceptReject VARCHAR(1), RejectedUser INT, RejectedReason VARCHAR(200),
  NoofCertificate VARCHAR(10), DispatchDocID VARCHAR(100), DispatchName VARCHAR(100), DispatchDate DATETIME,
  LockinStatus VARCHAR(1), LockinCode VARCHAR(10), LockinRemark VARCHAR(100), LockinExpirydate DATETIME,
  TransactionType VARCHAR(100))
BEGIN
  PREPARE q FROM CONCAT('UPDATE ', IF(DP = 'NSDL', 'nsdl_slips', 'cdsl_slips'), ' SET NsdlOffline_MarketType = ?,',
    ' SettlementFrom = ?, CMBPID = ?, Exchange = ?, OtherDPID = ?, OtherClientID = ?, NsdlOffline_OtherMarketType = ?,',
    ' SettlementTo = ?, ISIN = ?, Quantity = ?, TransactionDate = ?, ExecutionDate = ?, CounterClientID = ?, NSDLDPID = ?,',
    ' NSDLClientID = ?, NSDLSettlement = ?, CMID = ?, CHID = ?, AcceptReject = ?, RejectedUser = ?, RejectReason = ?,',
    ' CdslOffline_NoOfCertificate = ?, CdslOffline_DispatchDocID = ?, CdslOffline_DispatchName = ?, CdslOffline_DispatchDate = ?,',
    ' CdslOffline_LockinStatus = ?, CdslOffline_LockinCode = ?, CdslOffline_LockinRemark = ?, CdslOffline_LockinExpiryDate = ?',
    ' WHERE ID = ?');
  EXECUTE q USING MarketFromValue, SettlementFrom, CMBPID, Exchange, OtherDPID, OtherClientID, MarketToValue, SettlementTo,
    ISIN, QTY, TransactionDate, ExecutionDate, CounterClientId, NSDLDPID, NSDLClientid, NSDLSettlement, CMID, ClearingHouseID,
    AcceptReject, RejectedUser, RejectedReason, NULLIF(NoofCertificate, ''), DispatchDocID, DispatchName, DispatchDate,
    LockinStatus, LockinCode, LockinRemark, LockinExpirydate, RecordID;
END//
DELIMITER ;
