-- What the 012 screens read of a label beside WMS_Label: its pallet, the order it was made for (PlanOrderCode), the document
-- that changed it last (Number), and its kind and origin.
create table WMS_LabelExt (LabelID text primary key, Ref text, LabelType text, LabelSource text, SupplierCode text, PurcOrderCode text,
    PlanOrderCode text, ProduceLineCode text, PalletCode text, Number text, IsLock BIT not null default 0, Weight real);
