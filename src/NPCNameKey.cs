/*
 * Maps readable constant names to string keys made of "k" and five digits, for code that needs a
 * character's key rather than its name. Each member is a compile-time constant, so callers compare
 * the string values and the values are copied into each call site when it is compiled.
 */
using UnityEngine;

public class NPCNameKey
{
    /// <summary>
    /// Keys from k10001 upward are mostly in ascending order. Some numbers in that run have no
    /// constant here, for example k10002, k10037, k10049, k10050, k10064 and k10065.
    /// </summary>
    public const string Sister = "k10001";
    public const string Betsy = "k10003";
    public const string Rival = "k10004";
    public const string Ezeno = "k10005";
    public const string Martha = "k10006";
    public const string Darkelu = "k10007";
    public const string ClineDoctor = "k10008";
    public const string YasiGrandpa = "k10009";
    public const string Yasi = "k10010";
    public const string Colline = "k10011";
	public const string Anna = "k10012";
	public const string Zoe = "k10013";
    public const string Monika = "k10014";
    public const string Billy = "k10015";
    public const string Hetty = "k10016";
    public const string Mondo = "k10017";
    public const string Hans = "k10018";
    public const string Yiyi = "k10019";
    public const string Duoer = "k10020";
    public const string Miranda = "k10021";
    public const string Gena = "k10022";
    public const string Borg = "k10023";
    public const string MysteryMen = "k10024";
    public const string Muhang = "k10025";
    public const string Xueli = "k10026";
    public const string Dives = "k10027";
    public const string Kaisi = "k10028";
    public const string Caesar = "k10029";
    public const string Duke = "k10030";
    public const string Yanhao = "k10031";
    public const string SuleCastellan = "k10032";
    public const string Kardsan = "k10033";
    public const string OldBuddy = "k10034";
    public const string Yaoyao = "k10035";
    public const string Eall = "k10036";
    public const string Amy = "k10038";
    public const string Pirou = "k10039";
    public const string Teddy = "k10040";
    public const string PuTiOldMan = "k10041";
    public const string Dene = "k10042";
    public const string Mark = "k10043";
    // 特力
    public const string Lili = "k10044";
    public const string Iven = "k10045";
    public const string Allen = "k10046";
    public const string Bella = "k10047";
    public const string Alas = "k10048";
    public const string Carol = "k10051";
    public const string Lubi = "k10052";
    public const string Sandy = "k10053";
    public const string Sinaike = "k10054";
    public const string Heidi = "k10055";
    public const string Kevin = "k10056";
    public const string TaoBo = "k10057";
    public const string Youbei = "k10058";
    public const string Kim = "k10059";
    public const string ManLin = "k10060";
    public const string SaiXi = "k10061";
    public const string Benson = "k10062";
    public const string YaLi = "k10063";
    public const string TapBo = "k10066";
    public const string FuRen = "k10067";
    public const string DanNiEr = "k10068";
    public const string Fisher = "k10069";
    public const string Bote = "k10070";
    /// <summary>
    /// From here the keys jump to the k11, k12 and k14 thousand ranges. The values only need to be
    /// distinct strings, not consecutive ones.
    /// </summary>
    public const string Barbara = "k11014";
    public const string Maige = "k11033";
    public const string Lulu = "k11043";
    public const string RuiLi = "k11045";
    public const string YiBuLan = "k12029";
    public const string Nike = "k12080";
    public const string Mojie = "k12089";
    public const string William = "k12095";
    public const string Hogan = "k12108";
    public const string Butler = "k14015";
    /// <summary>
    /// No two constants in this class share a value, so a key maps back to exactly one name.
    /// </summary>
    public const string Lani = "k14023";//米兰达
}
