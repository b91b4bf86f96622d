/*
 * Pins how each reply record splits a comma-separated meter reply into fields for each layout.
 * Reply sets the shared meter model and splits the text, so it has to run just before the record
 * is built. AssertFields then reads named public fields by reflection and compares their text.
 * Header replies put two leading fields, the sample id and the channel before the mode; the other
 * replies start with the sample id. Each test traces where the values land, including m_LastIndex.
 */
using System;
using Library.Core;
using Xunit;

// The meter model is one static setting that every parser reads: no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Library.Core.Tests
{
    public class ResponseTests
    {
        private static string[] Reply(MeterModel model, string text)
        {
            return Reply((int)model, text);
        }

        /// <summary>
        /// Takes an int so a test can use a model outside MeterModel, such as 5; Split keeps
        /// spaces, so padded fields reach the parser as they are.
        /// </summary>
        private static string[] Reply(int model, string text)
        {
            GlobalData.MeterInfo.SetMeterModel(model);
            return text.Split(',');
        }

        /// <summary>
        /// Each entry is name=value, split at the first '='. An empty value expects an empty
        /// string, so null is checked with Assert.Null instead. A misspelled name makes GetField
        /// return null, and the test then fails with an exception.
        /// </summary>
        private static void AssertFields(object record, params string[] expected)
        {
            foreach (string pair in expected)
            {
                int split = pair.IndexOf('=');
                object actual = record.GetType().GetField(pair.Substring(0, split)).GetValue(record);
                Assert.Equal(pair.Substring(split + 1), actual == null ? null : actual.ToString());
            }
        }

        [Fact]
        public void pH_AS71_StandardNumberIsReadForReply251AndIseMode()
        {
            // Sixteen fields, indices 0 to 15; the padded sample id and mode are expected trimmed.
            string text = "12/13/26,10:00, S001 ,CH1, pH ,7.01,pH,-2.5,mV,25.0,C,98.5,%,ATC,x,3";

            // Under id 251 the standard number at index 15 is read, so m_LastIndex is 15.
            pHMeasData data = new pHMeasRespData(Reply(MeterModel.AS71, text), 251).m_pHMeasData;
            AssertFields(data, "m_strSampleId=S001", "m_strMode=pH", "m_fpHValue=7.01", "m_strpHUnit=pH",
                "m_fmVValue=-2.5", "m_strmVUnit=mV", "m_fTempValue=25.0", "m_strTempUnit=C",
                "m_strSlope=98.5%", "m_strStdNo=3", "m_LastIndex=15");

            // Under the channel 1 id the standard number stays null and reading ends at index 14.
            pHMeasRespData other = new pHMeasRespData(Reply(MeterModel.AS71, text), pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID);
            Assert.Equal("7.01", other.m_pHMeasData.m_fpHValue);
            Assert.Null(other.m_pHMeasData.m_strStdNo);
            Assert.Equal(14, other.GetLastIndex());
            Assert.Equal(pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID, other.m_ResponseId);

            // ISE mode reads the standard number even under the channel 1 id.
            pHMeasData ise = new pHMeasRespData(Reply(MeterModel.AS71, text.Replace(" pH ,", "ISE,")), pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID).m_pHMeasData;
            AssertFields(ise, "m_strMode=ISE", "m_strSlope=98.5%", "m_strStdNo=3", "m_LastIndex=15");
        }

        [Fact]
        public void pH_AS71_MVMode_OverRangeTakesPlaceholdersAndShiftsTemperature()
        {
            // OR at index 5 has no unit after it, so the temperature moves up to indices 6 and 7.
            // The pH unit is expected as one space, and mV and slope as ----.
            pHMeasData over = new pHMeasRespData(Reply(MeterModel.AS71, "d,t,S1,CH1,MV,OR,25.0,C,x,x,4"), pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID).m_pHMeasData;
            AssertFields(over, "m_fpHValue=OR", "m_strpHUnit= ", "m_fmVValue=----", "m_strSlope=----",
                "m_fTempValue=25.0", "m_strTempUnit=C", "m_strStdNo=4", "m_LastIndex=11");

            // In range, the MV value fills both the pH and mV value fields.
            pHMeasData inRange = new pHMeasRespData(Reply(MeterModel.AS71, "d,t,S1,CH1,MV,120.4,mV,25.0,C,98%,x,4"), pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID).m_pHMeasData;
            AssertFields(inRange, "m_fpHValue=120.4", "m_fmVValue=120.4", "m_strmVUnit=mV",
                "m_fTempValue=25.0", "m_strSlope=98%", "m_strStdNo=4");
        }

        [Fact]
        public void pH_AS71_SaltModeReadsOnePositionLowerThanCond()
        {
            // Twenty fields, with the standard number last at index 19.
            string cond = "d,t,S1,CH1,COND,1.41,mS/cm,2.82,mS,25.0,C,2.1,%/C,25,C,0.5,1/cm,1.00,x,2";
            pHMeasData c = new pHMeasRespData(Reply(MeterModel.AS71, cond), pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID).m_pHMeasData;
            AssertFields(c, "m_fConductivityValue=1.41", "m_strConductanceUnit=mS", "m_strTempCoeffUnit=%/C",
                "m_fTempRefValue=25", "m_fCellConstValue=0.5", "m_strCellConstUnit=1/cm",
                "m_fStdFactorValue=1.00", "m_strStdNo=2", "m_LastIndex=19");

            // SALT has no temperature-coefficient unit, so each later field sits one index lower:
            // the reference 25 is at 12, reading ends at 18, and m_strTempCoeffUnit stays null.
            string salt = "d,t,S1,CH1,SALT,35.0,ppt,2.82,mS,25.0,C,2.1,25,C,0.5,1/cm,1.00,x,2";
            pHMeasData s = new pHMeasRespData(Reply(MeterModel.AS71, salt), pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID).m_pHMeasData;
            AssertFields(s, "m_fConductivityValue=35.0", "m_fTempCoeffValue=2.1", "m_fTempRefValue=25",
                "m_strTempRefUnit=C", "m_fCellConstValue=0.5", "m_fStdFactorValue=1.00", "m_strStdNo=2",
                "m_LastIndex=18");
            Assert.Null(s.m_strTempCoeffUnit);
        }

        [Fact]
        public void pH_AS71_RdoModeKeepsCurrentValueAndUnit()
        {
            // Twenty-two fields, ending at index 21; 97.0 and % join into the slope.
            string text = "d,t,S1,CH1,RDO_MGL,8.2,mg/L,95.1,%,760,mmHg,24.5,C,1013,mbar,0.0,ppt,97.0,%,x,x,5";
            pHMeasData data = new pHMeasRespData(Reply(MeterModel.AS71, text), pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID).m_pHMeasData;
            AssertFields(data, "m_fConcentrationValue=8.2", "m_strConcentrationUnit=mg/L",
                "m_fCurrentValue=8.2", "m_strCurrentUnit=mg/L", "m_strSaturationValue=95.1",
                "m_fTempValue=24.5", "m_BarofPressureValue=1013", "m_strSalinityUnit=ppt",
                "m_strSlope=97.0%", "m_strStdNo=5", "m_LastIndex=21");
        }

        [Fact]
        public void pH_AS81_ReadsOffsetOnlyForChannelReplies()
        {
            // No header: deg and C at 6 and 7 join to degC, the offset is at 10 and 11, and the
            // standard number at 12.
            string text = "S9,6.98,pH,3.1,mV,24.0,deg,C,99.0,%,1.5,mV,7";

            pHMeasData channel = new pHMeasRespData(Reply(MeterModel.AS81, text), pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID).m_pHMeasData;
            AssertFields(channel, "m_strSampleId=S9", "m_fpHValue=6.98", "m_strTempUnit=degC",
                "m_strSlope=99.0%", "m_fOffsetValue=1.5", "m_strOffsetUnit=mV", "m_strStdNo=7",
                "m_LastIndex=12");

            // Under id 251 the offset is not read, so index 10, 1.5, becomes the standard number
            // and m_LastIndex is 11.
            pHMeasData other = new pHMeasRespData(Reply(MeterModel.AS81, text), 251).m_pHMeasData;
            Assert.Null(other.m_fOffsetValue);
            AssertFields(other, "m_strStdNo=1.5", "m_LastIndex=11");
        }

        [Fact]
        public void pH_OtherModel_ReadsChannelAndStandardNumber()
        {
            // Model 5: the slope comes as one field, 99.0%, at 8; the offset is at 9, CH2 at 11
            // and the standard number at 12.
            string text = "S9,6.98,pH,3.1,mV,24.0,deg,C,99.0%,1.5,mV,CH2,7";
            pHMeasData data = new pHMeasRespData(Reply(5, text), pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID).m_pHMeasData;
            AssertFields(data, "m_strSampleId=S9", "m_strSlope=99.0%", "m_fOffsetValue=1.5",
                "m_strChannel=CH2", "m_strStdNo=7", "m_LastIndex=12");
        }

        [Fact]
        public void mV_AS71_AbsoluteModeIsFoundPaddedOrNot()
        {
            // The mode is found with or without its leading space. The sample id is expected as
            // N.A, not S1, and the offset as 0.0 mV.
            foreach (string mode in new string[] { "MV", " MV" })
            {
                string text = "d,t,S1,CH1," + mode + ",120.4,mV,25.0,C";
                mVMeasData data = new mVMeasRespData(Reply(MeterModel.AS71, text), mVMeasRespData.CH1_mV_MEAS_RESPONSE_ID).m_mVMeasData;
                AssertFields(data, "m_strSampleId=N.A", "m_strMode=MV", "m_fmVValue=120.4", "m_strmVUnit=mV",
                    "m_fTempValue=25.0", "m_strTempUnit=C", "m_fOffsetValue=0.0", "m_strOffsetUnit=mV",
                    "m_LastIndex=9");
            }

            // Over range, the mV unit is one space and the temperature still lands in place.
            mVMeasData over = new mVMeasRespData(Reply(MeterModel.AS71, "d,t,S1,CH1,MV,OR,25.0,C"), mVMeasRespData.CH1_mV_MEAS_RESPONSE_ID).m_mVMeasData;
            AssertFields(over, "m_strmVUnit= ", "m_fTempValue=25.0");
        }

        [Fact]
        public void mV_AS71_RelativeModeReadsOffset()
        {
            // Relative mode: the R.mV value is at 5 and 6, the offset at 7 and 8, and the
            // temperature at 9 and 10.
            mVMeasData data = new mVMeasRespData(Reply(MeterModel.AS71, "d,t,S1,CH1,RMV,20.1,R.mV,100.3,mV,25.0,C,x"), mVMeasRespData.CH1_mV_MEAS_RESPONSE_ID).m_mVMeasData;
            AssertFields(data, "m_strMode=RMV", "m_fmVValue=20.1", "m_strmVUnit=R.mV",
                "m_fOffsetValue=100.3", "m_strOffsetUnit=mV", "m_fTempValue=25.0", "m_LastIndex=11");

            // Over range the offset comes as OFS=100.3 and is expected without its prefix, with
            // R.mV still as the unit.
            mVMeasData over = new mVMeasRespData(Reply(MeterModel.AS71, "d,t,S1,CH1,RMV,OR,OFS=100.3,mV,25.0,C,x"), mVMeasRespData.CH1_mV_MEAS_RESPONSE_ID).m_mVMeasData;
            AssertFields(over, "m_strmVUnit=R.mV", "m_fOffsetValue=100.3", "m_fTempValue=25.0",
                "m_strTempUnit=C");
        }

        [Fact]
        public void mV_HeaderlessLayoutReportsLastIndexByLength()
        {
            // Nine fields give m_LastIndex 8 and ten give 9, so the value follows the field count.
            string text = "S2,55.0,mV,1.0,mV,23.0,deg,C,CH1";
            mVMeasData data = new mVMeasRespData(Reply(MeterModel.AS81, text), mVMeasRespData.CH1_mV_MEAS_RESPONSE_ID).m_mVMeasData;
            AssertFields(data, "m_strSampleId=S2", "m_fmVValue=55.0", "m_fOffsetValue=1.0",
                "m_strTempUnit=degC", "m_strChannel=CH1", "m_LastIndex=8");

            Assert.Equal(9, new mVMeasRespData(Reply(MeterModel.AS81, text + ",1"), mVMeasRespData.CH1_mV_MEAS_RESPONSE_ID).GetLastIndex());
        }

        [Fact]
        public void Ion_AS71_DropsSlopeUnitNA()
        {
            // The slope unit NA is dropped, leaving -59.1; any other unit, such as mV/dec, is
            // joined to the value.
            string text = "d,t,S3,CH1,ISE,1.5,ppm,88.0,mV,25.0,C,-59.1,NA,x,6";
            IonMeasData na = new IonMeasRespData(Reply(MeterModel.AS71, text), IonMeasRespData.CH1_ION_MEAS_RESPONSE_ID).m_IonMeasData;
            AssertFields(na, "m_strSampleId=S3", "m_strMode=ISE", "m_fIonValue=1.5", "m_strIonUnit=ppm",
                "m_fmVValue=88.0", "m_fTempValue=25.0", "m_strSlope=-59.1", "m_strStdNo=6", "m_LastIndex=14");

            IonMeasData joined = new IonMeasRespData(Reply(MeterModel.AS71, text.Replace(",NA,", ",mV/dec,")), IonMeasRespData.CH1_ION_MEAS_RESPONSE_ID).m_IonMeasData;
            Assert.Equal("-59.1mV/dec", joined.m_strSlope);
        }

        [Fact]
        public void Ion_HeaderlessLayout()
        {
            // m_strMode is expected to take the mV unit at index 4, and deg and C join to degC.
            string text = "S3,1.5,ppm,88.0,mV,25.0,deg,C,-59.1,CH2,6";
            IonMeasData data = new IonMeasRespData(Reply(MeterModel.AS81, text), IonMeasRespData.CH2_ION_MEAS_RESPONSE_ID).m_IonMeasData;
            AssertFields(data, "m_strSampleId=S3", "m_fIonValue=1.5", "m_strmVUnit=mV", "m_strMode=mV",
                "m_strTempUnit=degC", "m_strSlope=-59.1", "m_strChannel=CH2", "m_strStdNo=6",
                "m_LastIndex=10");
        }

        [Fact]
        public void DO_ReadsHeaderLayout()
        {
            // Parsed with the header layout although the model is AS81. The concentration is also
            // copied into the current fields, and 21 fields end at index 20.
            string text = "d,t,S4,CH1,DO,8.2,mg/L,95.1,%,760,mmHg,24.5,C,1013,mbar,0.0,ppt,97.0,%,CH1,8";
            DOMeasData data = new DOMeasRespData(Reply(MeterModel.AS81, text), DOMeasRespData.DO_MEAS_RESPONSE_ID).m_DOMeasData;
            AssertFields(data, "m_strSampleId=S4", "m_strMode=DO", "m_fConcentrationValue=8.2",
                "m_strSaturationValue=95.1", "m_strSaturationUnit=%", "m_fCurrentValue=8.2",
                "m_strCurrentUnit=mg/L", "m_fPressureValue=760", "m_fTempValue=24.5", "m_strTempUnit=C",
                "m_BarofPressureValue=1013", "m_fSalinityValue=0.0", "m_strSlopeValue=97.0",
                "m_strSlopeUnitUnit=%", "m_strChannel=CH1", "m_strStdNo=8", "m_LastIndex=20");
        }

        /// <summary>
        /// Fourteen fields, indices 0 to 13, shared by the BOD, OUR and SOUR tests; it starts with
        /// the sample id even under AS71.
        /// </summary>
        private const string RateReply = "S5,4.1,mg/L,2.2,uA,20.0,deg,C,760,mmHg,0.0,ppt,CH1,9";

        [Fact]
        public void BOD_ReadsHeaderlessLayout()
        {
            // m_strMode is expected to take the current unit, uA, at index 4.
            BODMeasData data = new BODMeasRespData(Reply(MeterModel.AS71, RateReply), BODMeasRespData.BOD_MEAS_RESPONSE_ID).m_BODMeasData;
            AssertFields(data, "m_strSampleId=S5", "m_fConcentrationValue=4.1", "m_strCurrentUnit=uA",
                "m_strMode=uA", "m_strTempUnit=degC", "m_fPressureValue=760", "m_strSalinityUnit=ppt",
                "m_strChannel=CH1", "m_strStdNo=9", "m_LastIndex=13");
        }

        [Fact]
        public void OUR_ReadsHeaderlessLayout()
        {
            OURMeasData data = new OURMeasRespData(Reply(MeterModel.AS71, RateReply), OURMeasRespData.OUR_MEAS_RESPONSE_ID).m_OURMeasData;
            AssertFields(data, "m_strSampleId=S5", "m_fCurrentValue=2.2", "m_fTempValue=20.0",
                "m_fSalinityValue=0.0", "m_strStdNo=9", "m_LastIndex=13");
        }

        [Fact]
        public void SOUR_ReadsHeaderlessLayout()
        {
            SOURMeasData data = new SOURMeasRespData(Reply(MeterModel.AS71, RateReply), SOURMeasRespData.SOUR_MEAS_RESPONSE_ID).m_SOURMeasData;
            AssertFields(data, "m_strSampleId=S5", "m_strConcentrationUnit=mg/L", "m_strPressureUnit=mmHg",
                "m_strChannel=CH1", "m_LastIndex=13");
        }

        [Fact]
        public void Cond_AS71AgainstHeaderlessLayout()
        {
            string as71 = "d,t,S6,CH1,COND,1.41,mS/cm,2.82,mS,25.0,C,2.1,%/C,25,C,0.5,1/cm";
            // Seventeen fields end at index 16. The conductance unit is expected empty rather than
            // mS, and no standard number is read.
            CondMeasData header = new CondMeasRespData(Reply(MeterModel.AS71, as71), CondMeasRespData.COND_MEAS_RESPONSE_ID).m_CondMeasData;
            AssertFields(header, "m_strSampleId=S6", "m_strMode=COND", "m_fConductivityValue=1.41",
                "m_fConductanceValue=2.82", "m_strConductanceUnit=", "m_fTempValue=25.0",
                "m_strTempCoeffUnit=%/C", "m_fCellConstValue=0.5", "m_LastIndex=16");
            Assert.Null(header.m_strStdNo);

            string other = "S6,1.41,mS/cm,2.82,mS,25.0,deg,C,2.1,%/C,25,C,0.5,1/cm,1.00,CH2,3";
            // The mode stays null; the factor 1.00 is at 14, CH2 at 15 and the standard number at
            // 16.
            CondMeasData plain = new CondMeasRespData(Reply(MeterModel.AS81, other), CondMeasRespData.COND_MEAS_RESPONSE_ID).m_CondMeasData;
            Assert.Null(plain.m_strMode);
            AssertFields(plain, "m_strSampleId=S6", "m_strConductanceUnit=mS", "m_strTempUnit=degC", "m_strCellConstUnit=1/cm",
                "m_fStdFactorValue=1.00", "m_strChannel=CH2", "m_strStdNo=3", "m_LastIndex=16");
        }
    }
}
