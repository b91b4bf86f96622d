/*
 * Turns one tokenized meter response into a typed measurement record, one class per kind: pH, mV,
 * ion, dissolved oxygen, BOD, OUR, SOUR and conductivity. Each constructor passes the response id
 * to the IResponseData base, creates its data object and copies trimmed tokens into its string
 * fields by fixed position. Values are never parsed as numbers. For most kinds the layout depends
 * on the meter model from GlobalData.MeterInfo.GetMeterModel(). For AS71 pH and mV it also depends
 * on the mode text at token 4. Each layout stores an end index in m_LastIndex, which GetLastIndex
 * returns. A token array too short for the chosen layout makes the constructor throw
 * IndexOutOfRangeException.
 */
using System;
using System.Linq;

namespace Library.Core
{
    /// <summary>
    /// Parses a pH-family response. On AS71 the mode text at token 4 picks one of several layouts:
    /// pH, ISE, MV, RMV, COND, TDS, SALT and three RDO modes. On other models the layout depends on
    /// whether the meter is AS81 and on the response id.
    /// </summary>
    public class pHMeasRespData : IResponseData
    {
        /// <summary>
        /// The AS81 branch compares the id with these two values to decide whether an offset pair
        /// comes before the standard number.
        /// </summary>
        public const int CH1_pH_MEAS_RESPONSE_ID = 235;
        public const int CH2_pH_MEAS_RESPONSE_ID = 236;
        /// <summary>
        /// Starts as null but is replaced in the constructor, so it is non-null after any
        /// construction that does not throw.
        /// </summary>
        public pHMeasData m_pHMeasData = null;

        /// <summary>
        /// Every field is copied as a trimmed string, so a value such as " 7.01 " is stored as
        /// "7.01". Fields a branch does not assign keep whatever pHMeasData gives them.
        /// </summary>
        public pHMeasRespData(string[] tokens, int id)
            : base(id)
        {
            m_pHMeasData = new pHMeasData();

            // AS71 responses carry the sample id at token 2 and the mode at token 4, with readings
            // from token 5. The other models start with the sample id at token 0.
            if (GlobalData.MeterInfo.GetMeterModel() == (int)MeterModel.AS71)
            {
                m_pHMeasData.m_strSampleId = tokens[2].Trim();
                m_pHMeasData.m_strMode = tokens[4].Trim();
                // Only these two spellings are accepted. Every other mode comparison below is an
                // exact, case-sensitive match, so a mode like "ise" falls through every branch. In
                // that case only the sample id and mode are set, and m_LastIndex is not assigned
                // here.
                if (m_pHMeasData.m_strMode == "pH" || m_pHMeasData.m_strMode == "PH")
                {
                    
                    // Response id 251 adds the standard number at token 15 and records 15. Any
                    // other id stops at the slope and records 14, leaving m_strStdNo unset by this
                    // constructor.
                    if (id == 251)
                    {
                        m_pHMeasData.m_fpHValue = tokens[5].Trim();
                        m_pHMeasData.m_strpHUnit = tokens[6].Trim();
                        m_pHMeasData.m_fmVValue = tokens[7].Trim();
                        m_pHMeasData.m_strmVUnit = tokens[8].Trim();
                        m_pHMeasData.m_fTempValue = tokens[9].Trim();
                        m_pHMeasData.m_strTempUnit = tokens[10].Trim();
                        // The slope is two tokens joined with no separator. For example, "95.0"
                        // and "%" give "95.0%".
                        m_pHMeasData.m_strSlope = tokens[11].Trim() + tokens[12].Trim();
                        m_pHMeasData.m_strStdNo = tokens[15].Trim();
                        m_pHMeasData.m_LastIndex = 15;
                    }
                    else
                    {
                        m_pHMeasData.m_fpHValue = tokens[5].Trim();
                        m_pHMeasData.m_strpHUnit = tokens[6].Trim();
                        m_pHMeasData.m_fmVValue = tokens[7].Trim();
                        m_pHMeasData.m_strmVUnit = tokens[8].Trim();
                        m_pHMeasData.m_fTempValue = tokens[9].Trim();
                        m_pHMeasData.m_strTempUnit = tokens[10].Trim();
                        m_pHMeasData.m_strSlope = tokens[11].Trim() + tokens[12].Trim();
                        m_pHMeasData.m_LastIndex = 14;
                    }
                }
                else if (m_pHMeasData.m_strMode == "ISE")
                {
                    m_pHMeasData.m_fpHValue = tokens[5].Trim();
                    m_pHMeasData.m_strpHUnit = tokens[6].Trim();
                    m_pHMeasData.m_fmVValue = tokens[7].Trim();
                    m_pHMeasData.m_strmVUnit = tokens[8].Trim();
                    m_pHMeasData.m_fTempValue = tokens[9].Trim();
                    m_pHMeasData.m_strTempUnit = tokens[10].Trim();
                    m_pHMeasData.m_strSlope = tokens[11].Trim() + tokens[12].Trim();
                    m_pHMeasData.m_strStdNo = tokens[15].Trim();
                    m_pHMeasData.m_LastIndex = 15;
                }
                else if (m_pHMeasData.m_strMode == "MV")
                {
                    m_pHMeasData.m_fpHValue = tokens[5].Trim();
                    // A value token containing "OR" or "UR" has no unit token after it. The
                    // temperature therefore moves left to tokens 6 and 7, and fixed placeholders
                    // fill the mV value and slope.
                    if (m_pHMeasData.m_fpHValue.Contains("OR") || m_pHMeasData.m_fpHValue.Contains("UR"))
                    {
                        m_pHMeasData.m_strpHUnit = " ";
                        m_pHMeasData.m_fmVValue = "----";
                        // In this shifted layout tokens 8 and 9 are not read. The standard number
                        // comes from token 10.
                        m_pHMeasData.m_fTempValue = tokens[6].Trim();
                        m_pHMeasData.m_strTempUnit = tokens[7].Trim();
                        m_pHMeasData.m_strSlope = "----";
                        m_pHMeasData.m_strStdNo = tokens[10].Trim();
                        m_pHMeasData.m_LastIndex = 11;
                    }
                    else
                    {
                        // Without the marker, tokens 5 and 6 fill both the pH pair and the mV
                        // pair, so the two readings show the same value and unit.
                        m_pHMeasData.m_strpHUnit = tokens[6].Trim();
                        m_pHMeasData.m_fmVValue = tokens[5].Trim();
                        m_pHMeasData.m_strmVUnit = tokens[6].Trim();
                        m_pHMeasData.m_fTempValue = tokens[7].Trim();
                        m_pHMeasData.m_strTempUnit = tokens[8].Trim();
                        // Here the slope is a single token, unlike the two-token slope of the pH
                        // and ISE layouts. Token 10 is skipped before the standard number at 11.
                        m_pHMeasData.m_strSlope = tokens[9].Trim();
                        m_pHMeasData.m_strStdNo = tokens[11].Trim();
                        m_pHMeasData.m_LastIndex = 11;
                    }
                }
                else if (m_pHMeasData.m_strMode == "RMV")
                {
                    m_pHMeasData.m_fpHValue = tokens[5].Trim();
                    // Both arms of this test assign identical positions, so RMV reads the same
                    // layout whether or not the value carries "OR" or "UR".
                    if (m_pHMeasData.m_fpHValue.Contains("OR") || m_pHMeasData.m_fpHValue.Contains("UR"))
                    {
                        m_pHMeasData.m_strpHUnit = tokens[6].Trim();
                        m_pHMeasData.m_fmVValue = tokens[7].Trim();
                        m_pHMeasData.m_strmVUnit = tokens[8].Trim();
                        m_pHMeasData.m_fTempValue = tokens[9].Trim();
                        m_pHMeasData.m_strTempUnit = tokens[10].Trim();
                        m_pHMeasData.m_strSlope = tokens[11].Trim();
                        m_pHMeasData.m_strStdNo = tokens[13].Trim();
                        m_pHMeasData.m_LastIndex = 13;
                    }
                    else
                    {
                        m_pHMeasData.m_strpHUnit = tokens[6].Trim();
                        m_pHMeasData.m_fmVValue = tokens[7].Trim();
                        m_pHMeasData.m_strmVUnit = tokens[8].Trim();
                        m_pHMeasData.m_fTempValue = tokens[9].Trim();
                        m_pHMeasData.m_strTempUnit = tokens[10].Trim();
                        m_pHMeasData.m_strSlope = tokens[11].Trim();
                        m_pHMeasData.m_strStdNo = tokens[13].Trim();
                        m_pHMeasData.m_LastIndex = 13;
                    }
                }
                else if (m_pHMeasData.m_strMode == "COND" || m_pHMeasData.m_strMode == "TDS")
                {
                    m_pHMeasData.m_fConductivityValue = tokens[5].Trim();
                    m_pHMeasData.m_strConductivityUnit = tokens[6].Trim();

                    m_pHMeasData.m_fConductanceValue = tokens[7].Trim();
                    m_pHMeasData.m_strConductanceUnit = tokens[8].Trim();

                    m_pHMeasData.m_fTempValue = tokens[9].Trim();
                    m_pHMeasData.m_strTempUnit = tokens[10].Trim();

                    m_pHMeasData.m_fTempCoeffValue = tokens[11].Trim();
                    m_pHMeasData.m_strTempCoeffUnit = tokens[12].Trim();

                    m_pHMeasData.m_fTempRefValue = tokens[13].Trim();
                    m_pHMeasData.m_strTempRefUnit = tokens[14].Trim();

                    m_pHMeasData.m_fCellConstValue = tokens[15].Trim();
                    m_pHMeasData.m_strCellConstUnit = tokens[16].Trim();

                    m_pHMeasData.m_fStdFactorValue = tokens[17].Trim();
                    m_pHMeasData.m_strStdNo = tokens[19].Trim();
                    m_pHMeasData.m_LastIndex = 19;
                }
                else if (m_pHMeasData.m_strMode == "SALT")
                {
                    m_pHMeasData.m_fConductivityValue = tokens[5].Trim();
                    m_pHMeasData.m_strConductivityUnit = tokens[6].Trim();

                    m_pHMeasData.m_fConductanceValue = tokens[7].Trim();
                    m_pHMeasData.m_strConductanceUnit = tokens[8].Trim();

                    m_pHMeasData.m_fTempValue = tokens[9].Trim();
                    m_pHMeasData.m_strTempUnit = tokens[10].Trim();

                    m_pHMeasData.m_fTempCoeffValue = tokens[11].Trim();
                    m_pHMeasData.m_fTempRefValue = tokens[12].Trim();
                    m_pHMeasData.m_strTempRefUnit = tokens[13].Trim();

                    m_pHMeasData.m_fCellConstValue = tokens[14].Trim();
                    m_pHMeasData.m_strCellConstUnit = tokens[15].Trim();

                    m_pHMeasData.m_fStdFactorValue = tokens[16].Trim();
                    m_pHMeasData.m_strStdNo = tokens[18].Trim();
                    m_pHMeasData.m_LastIndex = 18;
                }
                else if (m_pHMeasData.m_strMode == "RDO_PERC")
                {
                    // Tokens 5 and 6 fill both the concentration pair and the current pair.
                    m_pHMeasData.m_fConcentrationValue = tokens[5].Trim();
                    m_pHMeasData.m_strConcentrationUnit = tokens[6].Trim();
                    m_pHMeasData.m_fCurrentValue = tokens[5].Trim();
                    m_pHMeasData.m_strCurrentUnit = tokens[6].Trim();

                    m_pHMeasData.m_strSaturationValue = tokens[7].Trim();
                    m_pHMeasData.m_strSaturationUnit = tokens[8].Trim();

                    m_pHMeasData.m_fPressureValue = tokens[9].Trim();
                    m_pHMeasData.m_strPressureUnit = tokens[10].Trim();

                    m_pHMeasData.m_fTempValue = tokens[11].Trim();
                    m_pHMeasData.m_strTempUnit = tokens[12].Trim();

                    m_pHMeasData.m_BarofPressureValue = tokens[13].Trim();
                    m_pHMeasData.m_BarostrPressureUnit = tokens[14].Trim();

                    m_pHMeasData.m_fSalinityValue = tokens[15].Trim();
                    m_pHMeasData.m_strSalinityUnit = tokens[16].Trim();

                    // The slope joins tokens 17 and 18. Tokens 19 and 20 are not read, and the
                    // standard number comes from token 21.
                    m_pHMeasData.m_strSlope = tokens[17].Trim() + tokens[18].Trim();
                    m_pHMeasData.m_strStdNo = tokens[21].Trim();
                    m_pHMeasData.m_LastIndex = 21;
                }
                else if (m_pHMeasData.m_strMode == "RDO_PPM")
                {
                    m_pHMeasData.m_fConcentrationValue = tokens[5].Trim();
                    m_pHMeasData.m_strConcentrationUnit = tokens[6].Trim();

                    m_pHMeasData.m_fCurrentValue = tokens[5].Trim();
                    m_pHMeasData.m_strCurrentUnit = tokens[6].Trim();

                    m_pHMeasData.m_strSaturationValue = tokens[7].Trim();
                    m_pHMeasData.m_strSaturationUnit = tokens[8].Trim();

                    m_pHMeasData.m_fPressureValue = tokens[9].Trim();
                    m_pHMeasData.m_strPressureUnit = tokens[10].Trim();

                    m_pHMeasData.m_fTempValue = tokens[11].Trim();
                    m_pHMeasData.m_strTempUnit = tokens[12].Trim();

                    m_pHMeasData.m_BarofPressureValue = tokens[13].Trim();
                    m_pHMeasData.m_BarostrPressureUnit = tokens[14].Trim();

                    m_pHMeasData.m_fSalinityValue = tokens[15].Trim();
                    m_pHMeasData.m_strSalinityUnit = tokens[16].Trim();

                    m_pHMeasData.m_strSlope = tokens[17].Trim() + tokens[18].Trim();
                    m_pHMeasData.m_strStdNo = tokens[21].Trim();
                    m_pHMeasData.m_LastIndex = 21;
                }
                else if (m_pHMeasData.m_strMode == "RDO_MGL")
                {
                    m_pHMeasData.m_fConcentrationValue = tokens[5].Trim();
                    m_pHMeasData.m_strConcentrationUnit = tokens[6].Trim();
                    m_pHMeasData.m_fCurrentValue = tokens[5].Trim();
                    m_pHMeasData.m_strCurrentUnit = tokens[6].Trim();

                    m_pHMeasData.m_strSaturationValue = tokens[7].Trim();
                    m_pHMeasData.m_strSaturationUnit = tokens[8].Trim();

                    m_pHMeasData.m_fPressureValue = tokens[9].Trim();
                    m_pHMeasData.m_strPressureUnit = tokens[10].Trim();

                    m_pHMeasData.m_fTempValue = tokens[11].Trim();
                    m_pHMeasData.m_strTempUnit = tokens[12].Trim();

                    m_pHMeasData.m_BarofPressureValue = tokens[13].Trim();
                    m_pHMeasData.m_BarostrPressureUnit = tokens[14].Trim();

                    m_pHMeasData.m_fSalinityValue = tokens[15].Trim();
                    m_pHMeasData.m_strSalinityUnit = tokens[16].Trim();

                    m_pHMeasData.m_strSlope = tokens[17].Trim() + tokens[18].Trim();
                    m_pHMeasData.m_strStdNo = tokens[21].Trim();
                    m_pHMeasData.m_LastIndex = 21;
                }
            }
            else
            {
                // AS81 shares the first nine positions with the fallback layout below, including a
                // temperature unit joined from tokens 6 and 7. The two layouts then diverge.
                if (GlobalData.MeterInfo.GetMeterModel() == (int)MeterModel.AS81)
                {
                    m_pHMeasData.m_strSampleId = tokens[0].Trim();
                    m_pHMeasData.m_fpHValue = tokens[1].Trim();
                    m_pHMeasData.m_strpHUnit = tokens[2].Trim();
                    m_pHMeasData.m_fmVValue = tokens[3].Trim();
                    m_pHMeasData.m_strmVUnit = tokens[4].Trim();
                    m_pHMeasData.m_fTempValue = tokens[5].Trim();
                    m_pHMeasData.m_strTempUnit = tokens[6].Trim() + tokens[7].Trim();
                    m_pHMeasData.m_strSlope = tokens[8].Trim() + tokens[9].Trim();
                    // Ids 235 and 236 insert an offset pair at tokens 10 and 11, pushing the
                    // standard number to 12.
                    if (id == CH1_pH_MEAS_RESPONSE_ID || id == CH2_pH_MEAS_RESPONSE_ID)
                    {
                        m_pHMeasData.m_fOffsetValue = tokens[10].Trim();
                        m_pHMeasData.m_strOffsetUnit = tokens[11].Trim();
                        m_pHMeasData.m_strStdNo = tokens[12].Trim();
                        m_pHMeasData.m_LastIndex = 12;
                    }
                    else
                    {
                        // Without the offset pair the standard number is at token 10, while the
                        // recorded end index is 11.
                        m_pHMeasData.m_strStdNo = tokens[10].Trim();
                        m_pHMeasData.m_LastIndex = 11;
                    }
                }
                else
                {
                    // Any model other than AS71 or AS81 uses this layout. The slope is a single
                    // token at 8, followed by the offset pair and a channel token before the
                    // standard number.
                    m_pHMeasData.m_strSampleId = tokens[0].Trim();
                    m_pHMeasData.m_fpHValue = tokens[1].Trim();
                    m_pHMeasData.m_strpHUnit = tokens[2].Trim();
                    m_pHMeasData.m_fmVValue = tokens[3].Trim();
                    m_pHMeasData.m_strmVUnit = tokens[4].Trim();
                    m_pHMeasData.m_fTempValue = tokens[5].Trim();
                    m_pHMeasData.m_strTempUnit = tokens[6].Trim() + tokens[7].Trim();
                    m_pHMeasData.m_strSlope = tokens[8].Trim();
                    m_pHMeasData.m_fOffsetValue = tokens[9].Trim();
                    m_pHMeasData.m_strOffsetUnit = tokens[10].Trim();
                    m_pHMeasData.m_strChannel = tokens[11].Trim();
                    m_pHMeasData.m_strStdNo = tokens[12].Trim();
                    m_pHMeasData.m_LastIndex = 12;
                }
            }
        }
        /// <summary>
        /// Returns the end index recorded by whichever constructor branch ran.
        /// </summary>
        public int GetLastIndex()
        {
            return m_pHMeasData.m_LastIndex;
        }
    }
    /// <summary>
    /// Parses an mV response. On AS71 the layout depends on whether the mode at token 4 is exactly
    /// "MV" and on whether the value token contains "OR" or "UR". Other models use one fixed layout
    /// that includes a channel token.
    /// </summary>
    public class mVMeasRespData : IResponseData
    {
        public const int CH1_mV_MEAS_RESPONSE_ID = 237;
        public const int CH2_mV_MEAS_RESPONSE_ID = 238;
        /// <summary>
        /// Set in the constructor, so it is non-null after construction.
        /// </summary>
        public mVMeasData m_mVMeasData = null;

        public mVMeasRespData(string[] tokens, int id) : base(id)
        {
            m_mVMeasData = new mVMeasData();
            if (GlobalData.MeterInfo.GetMeterModel() == (int)MeterModel.AS71)
            {
                // AS71 mV responses carry no sample id at the positions read here, so a fixed text
                // is stored instead.
                m_mVMeasData.m_strSampleId = "N.A";
                if (tokens[4].Trim() == "MV")
                {
                    // A value containing "OR" or "UR" has no unit token, so the temperature pair
                    // is read from tokens 6 and 7 instead of 7 and 8. Both arms record 9 as the
                    // end index.
                    if (tokens[5].Trim().Contains("OR") || tokens[5].Trim().Contains("UR"))
                    {
                        m_mVMeasData.m_strMode = tokens[4].Trim();
                        m_mVMeasData.m_fmVValue = tokens[5].Trim();
                        m_mVMeasData.m_strmVUnit = " ";
                        m_mVMeasData.m_fTempValue = tokens[6].Trim();
                        m_mVMeasData.m_strTempUnit = tokens[7].Trim();
                        // In MV mode no offset is read from the tokens, so it is fixed at "0.0"
                        // with unit "mV".
                        m_mVMeasData.m_fOffsetValue = "0.0";
                        m_mVMeasData.m_strOffsetUnit = "mV";
                        m_mVMeasData.m_LastIndex = 9;
                    }
                    else
                    {
                        m_mVMeasData.m_strMode = tokens[4].Trim();
                        m_mVMeasData.m_fmVValue = tokens[5].Trim();
                        m_mVMeasData.m_strmVUnit = tokens[6].Trim();
                        m_mVMeasData.m_fTempValue = tokens[7].Trim();
                        m_mVMeasData.m_strTempUnit = tokens[8].Trim();
                        m_mVMeasData.m_fOffsetValue = "0.0";
                        m_mVMeasData.m_strOffsetUnit = "mV";
                        m_mVMeasData.m_LastIndex = 9;
                    }
                }
                else
                {
                    // For any mode other than "MV", the offset and temperature follow the value.
                    // With an "OR" or "UR" value the unit is a fixed literal, and the offset comes
                    // from token 6.
                    if (tokens[5].Trim().Contains("OR") || tokens[5].Trim().Contains("UR"))
                    {
                        m_mVMeasData.m_strMode = tokens[4].Trim();
                        m_mVMeasData.m_fmVValue = tokens[5].Trim();
                        m_mVMeasData.m_strmVUnit = "R.mV";
                        // Drops the first four characters of token 6 and does not trim, so
                        // "abcd-12.5" yields "-12.5". A token shorter than four characters throws
                        // ArgumentOutOfRangeException.
                        m_mVMeasData.m_fOffsetValue = tokens[6].Substring(4, tokens[6].Length - 4);
                        m_mVMeasData.m_strOffsetUnit = tokens[7].Trim();
                        m_mVMeasData.m_fTempValue = tokens[8].Trim();
                        m_mVMeasData.m_strTempUnit = tokens[9].Trim();
                        m_mVMeasData.m_LastIndex = 11;
                    }
                    else
                    {
                        m_mVMeasData.m_strMode = tokens[4].Trim();
                        m_mVMeasData.m_fmVValue = tokens[5].Trim();
                        m_mVMeasData.m_strmVUnit = tokens[6].Trim();
                        m_mVMeasData.m_fOffsetValue = tokens[7].Trim();
                        m_mVMeasData.m_strOffsetUnit = tokens[8].Trim();
                        m_mVMeasData.m_fTempValue = tokens[9].Trim();
                        m_mVMeasData.m_strTempUnit = tokens[10].Trim();
                        m_mVMeasData.m_LastIndex = 11;
                    }
                }
            }
            else
            {
                // On other models the temperature unit joins tokens 6 and 7, and token 8 is the
                // channel.
                m_mVMeasData.m_strSampleId = tokens[0].Trim();
                m_mVMeasData.m_fmVValue = tokens[1].Trim();
                m_mVMeasData.m_strmVUnit = tokens[2].Trim();
                m_mVMeasData.m_fOffsetValue = tokens[3].Trim();
                m_mVMeasData.m_strOffsetUnit = tokens[4].Trim();
                m_mVMeasData.m_fTempValue = tokens[5].Trim();
                m_mVMeasData.m_strTempUnit = tokens[6].Trim() + tokens[7].Trim();
                m_mVMeasData.m_strChannel = tokens[8].Trim();
                // The end index depends on the array length. Ten or more tokens record 9, and
                // exactly nine tokens record 8.
                if (tokens.Length > 9)
                {
                    m_mVMeasData.m_LastIndex = 9;
                }
                else
                {
                    m_mVMeasData.m_LastIndex = 8;
                }
            }
        }
        /// <summary>
        /// Returns the end index set by the constructor.
        /// </summary>
        public int GetLastIndex()
        {
            return m_mVMeasData.m_LastIndex;
        }
    }
    /// <summary>
    /// Parses an ion response. AS71 uses the sample id at token 2 and readings from token 5. Other
    /// models use a layout starting at token 0 that includes a channel.
    /// </summary>
    public class IonMeasRespData : IResponseData
    {
        public const int CH1_ION_MEAS_RESPONSE_ID = 239;
        public const int CH2_ION_MEAS_RESPONSE_ID = 240;
        public IonMeasData m_IonMeasData = null;
        public IonMeasRespData(string[] tokens, int id) : base(id)
        {
            m_IonMeasData = new IonMeasData();
            // On AS71, token 13 is skipped, and the standard number at token 14 is also the
            // recorded end index.
            if (GlobalData.MeterInfo.GetMeterModel() == (int)MeterModel.AS71)
            {
                m_IonMeasData.m_strMode = tokens[4].Trim();
                m_IonMeasData.m_strSampleId = tokens[2].Trim();
                m_IonMeasData.m_fIonValue = tokens[5].Trim();
                m_IonMeasData.m_strIonUnit = tokens[6].Trim();
                m_IonMeasData.m_fmVValue = tokens[7].Trim();
                m_IonMeasData.m_strmVUnit = tokens[8].Trim();
                m_IonMeasData.m_fTempValue = tokens[9].Trim();
                m_IonMeasData.m_strTempUnit = tokens[10].Trim();
                // When token 12 contains "NA", the slope is token 11 alone. Otherwise the two
                // tokens are joined, for example "57.2" and "mV" give "57.2mV".
                if (tokens[12].Trim().Contains("NA"))
                {
                    m_IonMeasData.m_strSlope = tokens[11].Trim();
                }
                else
                {
                    m_IonMeasData.m_strSlope = tokens[11].Trim() + tokens[12].Trim();
                }
                m_IonMeasData.m_strStdNo = tokens[14].Trim();
                m_IonMeasData.m_LastIndex = 14;
            }
            else
            {
                // In this layout token 4 fills both the mode and the mV unit.
                m_IonMeasData.m_strMode = tokens[4].Trim();
                m_IonMeasData.m_strSampleId = tokens[0].Trim();
                m_IonMeasData.m_fIonValue = tokens[1].Trim();
                m_IonMeasData.m_strIonUnit = tokens[2].Trim();
                m_IonMeasData.m_fmVValue = tokens[3].Trim();
                m_IonMeasData.m_strmVUnit = tokens[4].Trim();
                m_IonMeasData.m_fTempValue = tokens[5].Trim();
                m_IonMeasData.m_strTempUnit = tokens[6].Trim() + tokens[7].Trim();
                m_IonMeasData.m_strSlope = tokens[8].Trim();
                m_IonMeasData.m_strChannel = tokens[9].Trim();
                m_IonMeasData.m_strStdNo = tokens[10].Trim();
                m_IonMeasData.m_LastIndex = 10;
            }
        }
        /// <summary>
        /// Returns the end index set by the constructor.
        /// </summary>
        public int GetLastIndex()
        {
            return m_IonMeasData.m_LastIndex;
        }
    }
    /// <summary>
    /// Parses a dissolved-oxygen response with one fixed layout and no meter-model check. It reads
    /// tokens 2 and 4 through 20, so it needs at least 21 tokens.
    /// </summary>
    public class DOMeasRespData : IResponseData
    {
        public const int DO_MEAS_RESPONSE_ID = 241;
        public DOMeasData m_DOMeasData = null;

        public DOMeasRespData(string[] tokens, int id) : base(id)
        {
            m_DOMeasData = new DOMeasData();
            
            m_DOMeasData.m_strMode = tokens[4].Trim();
            m_DOMeasData.m_strSampleId = tokens[2].Trim();
            // Concentration and current both take the value and unit from positions 5 and 6. The
            // saturation pair follows at positions 7 and 8.
            m_DOMeasData.m_fConcentrationValue = tokens[5].Trim();
            m_DOMeasData.m_strConcentrationUnit = tokens[6].Trim();
            m_DOMeasData.m_strSaturationValue = tokens[7].Trim();
            m_DOMeasData.m_strSaturationUnit = tokens[8].Trim();
            m_DOMeasData.m_fCurrentValue = tokens[5].Trim();
            m_DOMeasData.m_strCurrentUnit = tokens[6].Trim();
            // Temperature is read from tokens 11 and 12, after the pressure pair at 9 and 10, even
            // though it is assigned first here.
            m_DOMeasData.m_fTempValue = tokens[11].Trim();
            m_DOMeasData.m_strTempUnit = tokens[12].Trim();
            m_DOMeasData.m_fPressureValue = tokens[9].Trim();
            m_DOMeasData.m_strPressureUnit = tokens[10].Trim();
            m_DOMeasData.m_BarofPressureValue = tokens[13].Trim();
            m_DOMeasData.m_BarostrPressureUnit = tokens[14].Trim();    
            m_DOMeasData.m_fSalinityValue = tokens[15].Trim();
            m_DOMeasData.m_strSalinityUnit = tokens[16].Trim();
            // Unlike the pH RDO modes, slope value and unit are kept as separate fields. The
            // channel and standard number follow at 19 and 20.
            m_DOMeasData.m_strSlopeValue = tokens[17].Trim();
            m_DOMeasData.m_strSlopeUnitUnit = tokens[18].Trim();
            m_DOMeasData.m_strChannel = tokens[19].Trim();
            m_DOMeasData.m_strStdNo = tokens[20].Trim();
            m_DOMeasData.m_LastIndex = 20;
        }
        /// <summary>
        /// Returns the fixed end index 20.
        /// </summary>
        public int GetLastIndex()
        {
            return m_DOMeasData.m_LastIndex;
        }
    }
    /// <summary>
    /// Parses a BOD response with one fixed layout that ignores the meter model. It needs at least
    /// 14 tokens.
    /// </summary>
    public class BODMeasRespData : IResponseData
    {
        public const int BOD_MEAS_RESPONSE_ID = 242;
        public BODMeasData m_BODMeasData = null;

        public BODMeasRespData(string[] tokens, int id) : base(id)
        {
            m_BODMeasData = new BODMeasData();
            
            // Token 4 is read both as the mode and, below, as the current unit.
            m_BODMeasData.m_strMode = tokens[4].Trim();
            m_BODMeasData.m_strSampleId = tokens[0].Trim();
            m_BODMeasData.m_fConcentrationValue = tokens[1].Trim();
            m_BODMeasData.m_strConcentrationUnit = tokens[2].Trim();
            m_BODMeasData.m_fCurrentValue = tokens[3].Trim();
            m_BODMeasData.m_strCurrentUnit = tokens[4].Trim();
            m_BODMeasData.m_fTempValue = tokens[5].Trim();
            // The temperature unit joins tokens 6 and 7 with no separator. Pressure and salinity
            // pairs follow from token 8.
            m_BODMeasData.m_strTempUnit = tokens[6].Trim() + tokens[7].Trim();
            m_BODMeasData.m_fPressureValue = tokens[8].Trim();
            m_BODMeasData.m_strPressureUnit = tokens[9].Trim();
            m_BODMeasData.m_fSalinityValue = tokens[10].Trim();
            m_BODMeasData.m_strSalinityUnit = tokens[11].Trim();     
            m_BODMeasData.m_strChannel = tokens[12].Trim();
            m_BODMeasData.m_strStdNo = tokens[13].Trim();
            m_BODMeasData.m_LastIndex = 13;
        }
        /// <summary>
        /// Returns the fixed end index 13.
        /// </summary>
        public int GetLastIndex()
        {
            return m_BODMeasData.m_LastIndex;
        }
    }
    /// <summary>
    /// Parses an OUR response using the same token positions as the BOD parser, including token 4
    /// as both mode and current unit.
    /// </summary>
    public class OURMeasRespData : IResponseData
    {
        public const int OUR_MEAS_RESPONSE_ID = 243;
        public OURMeasData m_OURMeasData = null;

        public OURMeasRespData(string[] tokens, int id) : base(id)
        {
            m_OURMeasData = new OURMeasData();
 
            m_OURMeasData.m_strMode = tokens[4].Trim();
            m_OURMeasData.m_strSampleId = tokens[0].Trim();
            m_OURMeasData.m_fConcentrationValue = tokens[1].Trim();
            m_OURMeasData.m_strConcentrationUnit = tokens[2].Trim();
            m_OURMeasData.m_fCurrentValue = tokens[3].Trim();
            m_OURMeasData.m_strCurrentUnit = tokens[4].Trim();
            m_OURMeasData.m_fTempValue = tokens[5].Trim();
            m_OURMeasData.m_strTempUnit = tokens[6].Trim() + tokens[7].Trim();
            m_OURMeasData.m_fPressureValue = tokens[8].Trim();
            m_OURMeasData.m_strPressureUnit = tokens[9].Trim();
            m_OURMeasData.m_fSalinityValue = tokens[10].Trim();
            m_OURMeasData.m_strSalinityUnit = tokens[11].Trim();     
            m_OURMeasData.m_strChannel = tokens[12].Trim();
            m_OURMeasData.m_strStdNo = tokens[13].Trim();
            m_OURMeasData.m_LastIndex = 13;
        }
        /// <summary>
        /// Returns the fixed end index 13.
        /// </summary>
        public int GetLastIndex()
        {
            return m_OURMeasData.m_LastIndex;
        }
    }
    /// <summary>
    /// Parses an SOUR response using the same token positions as the BOD and OUR parsers.
    /// </summary>
    public class SOURMeasRespData : IResponseData
    {
        public const int SOUR_MEAS_RESPONSE_ID = 244;
        public SOURMeasData m_SOURMeasData = null;

        public SOURMeasRespData(string[] tokens, int id) : base(id)
        {
            m_SOURMeasData = new SOURMeasData();
            m_SOURMeasData.m_strMode = tokens[4].Trim();
            m_SOURMeasData.m_strSampleId = tokens[0].Trim();
            m_SOURMeasData.m_fConcentrationValue = tokens[1].Trim();
            m_SOURMeasData.m_strConcentrationUnit = tokens[2].Trim();
            m_SOURMeasData.m_fCurrentValue = tokens[3].Trim();
            m_SOURMeasData.m_strCurrentUnit = tokens[4].Trim();
            m_SOURMeasData.m_fTempValue = tokens[5].Trim();
            m_SOURMeasData.m_strTempUnit = tokens[6].Trim() + tokens[7].Trim();
            m_SOURMeasData.m_fPressureValue = tokens[8].Trim();
            m_SOURMeasData.m_strPressureUnit = tokens[9].Trim();
            m_SOURMeasData.m_fSalinityValue = tokens[10].Trim();
            m_SOURMeasData.m_strSalinityUnit = tokens[11].Trim();     
            m_SOURMeasData.m_strChannel = tokens[12].Trim();
            m_SOURMeasData.m_strStdNo = tokens[13].Trim();
            m_SOURMeasData.m_LastIndex = 13;
        }
        /// <summary>
        /// Returns the fixed end index 13.
        /// </summary>
        public int GetLastIndex()
        {
            return m_SOURMeasData.m_LastIndex;
        }
    }
    /// <summary>
    /// Parses a conductivity response. AS71 reads from token 5 onward with the sample id at 2.
    /// Other models read from token 0 and add a standard factor, channel and standard number.
    /// </summary>
    public class CondMeasRespData : IResponseData
    {
        public const int COND_MEAS_RESPONSE_ID = 245;
        public CondMeasData m_CondMeasData = null;

        public CondMeasRespData(string[] tokens, int id) : base(id)
        {
            m_CondMeasData = new CondMeasData();
            // The AS71 branch sets no standard factor, channel or standard number. Its end index
            // is 16, the cell-constant unit position.
            if (GlobalData.MeterInfo.GetMeterModel() == (int)MeterModel.AS71)
            {
                
                m_CondMeasData.m_strMode = tokens[4].Trim();
                m_CondMeasData.m_strSampleId = tokens[2].Trim();
                m_CondMeasData.m_fConductivityValue = tokens[5].Trim();
                m_CondMeasData.m_strConductivityUnit = tokens[6].Trim();
                m_CondMeasData.m_fConductanceValue = tokens[7].Trim();
                // The conductance unit is set to an empty string rather than read, so token 8 is
                // skipped.
                m_CondMeasData.m_strConductanceUnit = "";
                m_CondMeasData.m_fTempValue = tokens[9].Trim();
                m_CondMeasData.m_strTempUnit = tokens[10].Trim();
                m_CondMeasData.m_fTempCoeffValue = tokens[11].Trim();
                m_CondMeasData.m_strTempCoeffUnit = tokens[12].Trim();
                m_CondMeasData.m_fTempRefValue = tokens[13].Trim();
                m_CondMeasData.m_strTempRefUnit = tokens[14].Trim();
                m_CondMeasData.m_fCellConstValue = tokens[15].Trim();
                m_CondMeasData.m_strCellConstUnit = tokens[16].Trim();
                m_CondMeasData.m_LastIndex = 16;
            }
            else
            {
                // Other models take no mode token. The temperature unit joins tokens 6 and 7, and
                // the standard number at token 16 is also the end index.
                m_CondMeasData.m_strSampleId = tokens[0].Trim();
                m_CondMeasData.m_fConductivityValue = tokens[1].Trim();
                m_CondMeasData.m_strConductivityUnit = tokens[2].Trim();
                m_CondMeasData.m_fConductanceValue = tokens[3].Trim();
                m_CondMeasData.m_strConductanceUnit = tokens[4].Trim();
                m_CondMeasData.m_fTempValue = tokens[5].Trim();
                m_CondMeasData.m_strTempUnit = tokens[6].Trim() + tokens[7].Trim();
                m_CondMeasData.m_fTempCoeffValue = tokens[8].Trim();
                m_CondMeasData.m_strTempCoeffUnit = tokens[9].Trim();
                m_CondMeasData.m_fTempRefValue = tokens[10].Trim();
                m_CondMeasData.m_strTempRefUnit = tokens[11].Trim();
                m_CondMeasData.m_fCellConstValue = tokens[12].Trim();
                m_CondMeasData.m_strCellConstUnit = tokens[13].Trim();
                m_CondMeasData.m_fStdFactorValue = tokens[14].Trim();

                m_CondMeasData.m_strChannel = tokens[15].Trim();
                m_CondMeasData.m_strStdNo = tokens[16].Trim();
                m_CondMeasData.m_LastIndex = 16;
            }
        }
        /// <summary>
        /// Returns the end index set by the constructor, which is 16 in both layouts.
        /// </summary>
        public int GetLastIndex()
        {
            return m_CondMeasData.m_LastIndex;
        }
    }
}
