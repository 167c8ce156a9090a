-- Piece wages: the price of a good piece of a part at a step (PriceMode: the PriceMode list box).
create table MES_PiecePrice (PartCode text not null, ProcessStepCode text not null, PriceMode text not null, Price real not null,
    primary key (PartCode, ProcessStepCode));
