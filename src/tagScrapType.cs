// tagScrapType is the name PlayerChooseListUI uses for SCRAPTYPE (Global.cs): the same scrap types,
// with the same member names.
global using tagScrapType = SCRAPTYPE;
