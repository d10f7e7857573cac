/// <summary>
/// Game areas (map parts). The name is compared with door-plate and born-point data; the number comes
/// from data and from mission literals. Undefined (0) is "no area".
/// </summary>
public enum GameAreaType
{
    Undefined = 0,
    WO_T1 = 1,
    WO_T1_H4_L1 = 2,
    WO_T1_H4_L2 = 3,
    WO_T1_H1_L2 = 4,
    WO_T2_H4_L1 = 5,
    WO_T2_H3_L1 = 6,
    WO_T3 = 7,
    WO_T3_H2_L1 = 8,
    WO_T3_H9_L1 = 9,
    // 15: Mission_M_1_1 puts the rival in area 15 and Mission_M_1_2 the assistant in WO_F1_A1, where
    // Mission_M_2_1 meets them both.
    WO_F1_A1 = 15,
    WO_F3_A1 = 11,
    WO_F4_A1 = 12,
    WO_F5_A1 = 13,
    FI_T1 = 14,
    FI_T1_H1_L1 = 16,
    FI_T1_H3_L1 = 17,
    FI_T1_H9_L1 = 18,
    FI_T1_H10_L1 = 19,
    FI_T2 = 20,
    WI_T2 = 21,
    WI_T2_H5_L1 = 22,
    MA_T1 = 23,
    MA_T1_H8_L1 = 24,
    WA_T1 = 25,
    WA_T1_H4_L1 = 26,
    // Area ids the missions cast from int literals (Mission_M_3_1, 14_1, 17_1, 17_2).
    Area27 = 27,
    Area45 = 45,
    Area59 = 59,
    Area200 = 200,
}
