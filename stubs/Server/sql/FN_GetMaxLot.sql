-- FN_GetMaxLot @Site_ID, @Part_ID
-- The latest lot of the part's labels at the site; the server's date (yyyyMMdd) when it has none.
select ifnull(max(Lot), strftime('%Y%m%d', 'now', 'localtime')) from Label where Site_ID = @Site_ID and Part_ID = @Part_ID and ifnull(Lot, '') <> '';
