-- The locations a user may use.
create table MDC_LocationValid (UserID text not null, LocationCode text not null, primary key (UserID, LocationCode));
