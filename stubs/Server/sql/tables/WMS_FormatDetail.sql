-- The lines of a label format: Type 1 prints Content as it is, any other Type the label's column named Content (with ShowFormat);
-- PrintType Code builds the text here, Report sends `@Report <id>` and `@Sql <sql>` to the printer's report.
create table WMS_FormatDetail (FormatCode text not null, Line integer not null, Sort integer not null default 0, Type integer not null,
    Content text, ShowFormat text, PrintType text not null);
