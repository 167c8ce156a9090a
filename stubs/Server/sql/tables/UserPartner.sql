-- The partners a user works for; a user with none sees every partner's orders.
create table UserPartner (User_ID text not null, Partner_ID text not null, primary key (User_ID, Partner_ID));
