-- Sample data for the start: one company, masters of both depositories and slips entered today.
INSERT INTO tbl_master_company VALUES ('COR0000001', 'Sample Securities Ltd');
INSERT INTO master_lockinreasons VALUES ('L1', 'IPO Lock-in'), ('L2', 'Preferential Allotment');
INSERT INTO master_nsdlmarkettypes VALUES ('IN001002', '01', 'NSE Rolling'), ('IN001002', '02', 'NSE Trade for Trade'),
  ('IN001150', '11', 'BSE Rolling'), ('IN001150', '12', 'BSE Auction'), ('IN001027', '21', 'MSEI Rolling');
INSERT INTO master_cdslmarkettypes VALUES ('11', '31', 'BSE Rolling'), ('11', '32', 'BSE Auction'),
  ('12', '41', 'NSE Rolling'), ('12', '42', 'NSE Trade for Trade'), ('13', '51', 'MSEI Rolling');
INSERT INTO master_nsdlbplist VALUES ('IN300126', 'Sample Securities Ltd (DP)', 1, ''), ('IN300999', 'Other DP Ltd', 1, ''),
  ('IN556677', 'ABC Broking Ltd', 3, 'IN001002'), ('IN556688', 'XYZ Securities Ltd', 40, 'IN001150');
INSERT INTO master_nsdlclients VALUES ('10000001', 'ABC Broking CM Pool', 3, 'IN556677'),
  ('10000002', 'Ramesh Kumar', 1, ''), ('10000003', 'Sita Devi', 1, ''), ('10000004', 'XYZ Securities CM Pool', 3, 'IN556688');
INSERT INTO master_cdslclients VALUES ('1201090000001234', 'Anil Mehta', '12'), ('1201090000001235', 'Priya Shah', '11'),
  ('1201090000001236', 'Mohan Das', '12'), ('1201090000009999', 'PQR Broking CM Pool', '12');
SET @d = CURDATE(), @e = CURDATE() + INTERVAL 10 HOUR;
INSERT INTO nsdl_slips (SlipNumber, SlipType, ClientID, DPID, TransactionType, NsdlOffline_TransactionType, ISIN, Quantity,
  TransactionDate, ExecutionDate, NsdlOffline_MarketType, SettlementFrom, OtherDPID, CounterClientID, CMBPID, SourceCCCMID,
  CCCMID, Exchange, NsdlOffline_OtherMarketType, SettlementTo, AcceptReject, RejectedUser, RejectReason, EntryUserRole,
  EnteredBy, EntryDateTime, VerifyDateTime, VerifiedBy, IsHighValue) VALUES
('N1001', '8', '10000002', 'IN300126', 'Off-Market', '2', 'INE002A01018', 100, @d, @d, '', '', 'IN300999', 'IN30099912345678',
  '', '', '', '', '', '', NULL, NULL, NULL, 'Operator', 1, @e, NULL, NULL, 0),
('N1002', '7', '10000001', 'IN300126', 'Market', '1', 'INE009A01021', 50000, @d, @d, '', '', 'IN300126', '',
  'IN556677', '', 'M50001', 'IN001002', '02', '2025123', NULL, NULL, NULL, 'Operator', 1, @e, NULL, NULL, 1),
('N1003', '2', '10000004', 'IN300126', 'Off-Market', '2', 'INE467B01029', 10, @d, @d, '11', '2025122', 'IN300999',
  'IN30099912345678', '', 'M60001', '', '', '', '', NULL, NULL, NULL, 'Operator', 1, @e, NULL, NULL, 2),
('N1004', '3', '10000001', 'IN300126', 'Inter-Settlement', '5', 'INE040A01034', 25, @d, @d, '01', '2025122', '', '',
  '', 'M50001', 'M50001', 'IN001002', '02', '2025123', 'R', 1, 'Signature mismatch', 'Operator', 1, @e, NULL, NULL, 0),
('N1005', '9', '10000004', 'IN300126', 'Inter-Depository(OffMkt.)', '4', 'INE090A01021', 40, @d, @d, '', '', '12010900',
  '1201090000005678', '', '', '', '', '', '', NULL, NULL, NULL, 'Operator', 1, @e, @e + INTERVAL 1 HOUR, 2, 0);
INSERT INTO cdsl_slips (SlipNumber, SlipType, ClientID, DPID, TransactionType, NsdlOffline_TransactionType, ISIN, Quantity,
  TransactionDate, ExecutionDate, NsdlOffline_MarketType, OtherDPID, CounterClientID, CMBPID, CCCMID, Exchange,
  NsdlOffline_OtherMarketType, SettlementTo, NSDLDPID, NSDLClientID, AcceptReject, RejectedUser, RejectReason, EntryUserRole,
  EnteredBy, EntryDateTime, VerifyDateTime, VerifiedBy, IsHighValue) VALUES
('C2001', '8', '00001234', '12010900', 'Off-Market', '2', 'INE002A01018', 100, @d, @d, '', '12010900', '1201090000005678',
  '', '', '', '', '', '', '', NULL, NULL, NULL, 'Operator', 1, @e, NULL, NULL, 0),
('C2002', '7', '00001235', '12010900', 'Market(N)', '11', 'INE009A01021', 60000, @d, @d, '', '', '', '1201090000009999',
  'CM0001', '12', '41', '2025123', '', '', NULL, NULL, NULL, 'Operator', 1, @e, NULL, NULL, 1),
('C2003', '8', '00001236', '12010900', 'Off-Market', '2', 'INE467B01029', 10, @d, @d, '', '12010900', '1201090000001234',
  '', '', '', '', '', '', '', NULL, NULL, NULL, 'Operator', 1, @e, NULL, NULL, 2),
('C2004', '9', '00001234', '12010900', 'Inter-Depository(OffMkt.)', '4', 'INE040A01034', 25, @d, @d, '', 'IN300999',
  'IN30099912345678', '', '', '', '', '', 'IN300999', '12345678', 'R', 1, 'Signature mismatch', 'Operator', 1, @e, NULL, NULL, 0),
('C2005', '8', '00001235', '12010900', 'Off-Market', '2', 'INE090A01021', 40, @d, @d, '', '12010900', '1201090000001236',
  '', '', '', '', '', '', '', NULL, NULL, NULL, 'Operator', 1, @e, @e + INTERVAL 1 HOUR, 2, 0);
INSERT INTO cdsl_slips (SlipNumber, SlipType, ClientID, DPID, TransactionType, NsdlOffline_TransactionType, ISIN, Quantity,
  TransactionDate, EntryUserRole, EnteredBy, EntryDateTime, CdslOffline_NoOfCertificate, CdslOffline_DispatchDocID,
  CdslOffline_DispatchName, CdslOffline_DispatchDate, CdslOffline_LockinStatus, CdslOffline_LockinCode,
  CdslOffline_LockinRemark, CdslOffline_LockinExpiryDate) VALUES
('C2006', '12', '00001236', '12010900', 'Demat', '1', 'INE123A01016', 200, @d, 'Operator', 1, @e, 2, 'DSP0001',
  'Registrar Pvt Ltd', @d, 'Y', 'L1', 'Promoter lock-in', @d + INTERVAL 1 YEAR);
INSERT INTO master_isins VALUES ('INE002A01018', 'Reliance Industries Ltd'), ('INE009A01021', 'Infosys Ltd'),
  ('INE467B01029', 'Tata Consultancy Services Ltd'), ('INE040A01034', 'HDFC Bank Ltd'), ('INE090A01021', 'ICICI Bank Ltd'),
  ('INE123A01016', 'Sample Industries Ltd');
INSERT INTO master_settlements VALUES ('2025122', 'NSE Rolling'), ('2025123', 'NSE Rolling'), ('2025124', 'BSE Rolling');
INSERT INTO master_cdsldps VALUES ('12010900', 'Sample Securities Ltd (DP)'), ('12020600', 'Other CDSL DP Ltd');
INSERT INTO master_cdslcms VALUES ('1201090000009999', 'CM0001', 'PQR Broking Ltd', '12', 'NSCCL'),
  ('1202060000008888', 'CM0002', 'LMN Stock Brokers Ltd', '11', 'ICCL');
