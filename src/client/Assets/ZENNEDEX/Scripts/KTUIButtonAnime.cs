// ZENNEDEXButtonAnimeのKTUI名
public class KTUIButtonAnime : ZENNEDEXButtonAnime
{ }
