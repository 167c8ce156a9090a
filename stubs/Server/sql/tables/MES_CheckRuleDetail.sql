-- A rule's items. RuleType (how a value passes): 0 an affirmative word (OK = 1), 1 every value within TLLimit..TULimit, 2 a length within
-- the limits holding MatchingString. InputType Interface: the value comes from CheckRuleMethod.<InputMethod> (Unit: h, s or minutes).
create table MES_CheckRuleDetail (ID text primary key, MID text not null references MES_CheckRule(ID), Sort integer not null,
    DetailDesc text not null, RuleType text not null, TLLimit real, TULimit real, MatchingString text, InputType text, Unit text,
    InputMethod text, PresetParameter text);
