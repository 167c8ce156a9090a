create view VW_Printer as select 'Server' as PrinterType, Name as Source, 1 as IsEnable from SYS_Printer;
