-- FN_SplitString @String, @Separator
-- The pieces of the string between the separators, one row each (Val).
with recursive s(Val, Rest, k) as (select null, @String || @Separator, 0
    union all select substr(Rest, 1, instr(Rest, @Separator) - 1), substr(Rest, instr(Rest, @Separator) + length(@Separator)), k + 1 from s where Rest <> '')
select Val from s where k > 0;
