/*
 * Holds the parsed fields of each kind of measurement reply as plain public fields, with every
 * reading and unit kept as text, m_f fields included. Reply records such as pHMeasRespData expose
 * one of these, and ResponseTests reads the fields by name through reflection, so renaming a field
 * breaks those tests. m_LastIndex is the position of the last comma-separated field read: for a
 * sixteen-field pH reply with its standard number read, it is 15.
 */
using System;

namespace Library.Core
{
    /// <summary>
    /// The widest record: besides pH it carries conductivity, concentration, saturation, pressure,
    /// salinity and offset fields, since the tests parse COND, SALT and RDO modes into it.
    /// </summary>
    public class pHMeasData
    {
        public string m_strSampleId;
        public string m_strMode;
        public string m_fpHValue;
        public string m_strpHUnit;
        public string m_fmVValue;
        public string m_strmVUnit;
        public string m_fTempValue;
        public string m_strTempUnit;
        /// <summary>
        /// The tests expect the slope value joined with its unit, such as 98.5%.
        /// </summary>
        public string m_strSlope;
        public string m_strStdNo;
        public int m_LastIndex;
        public string m_fConductivityValue;
        public string m_strConductivityUnit;
        public string m_fConductanceValue;
        public string m_strConductanceUnit;
        public string m_fTempCoeffValue;
        public string m_strTempCoeffUnit;
        public string m_fTempRefValue;
        public string m_strTempRefUnit;
        public string m_fCellConstValue;
        public string m_strCellConstUnit;
        public string m_fStdFactorValue;
        public string m_fConcentrationValue;
        public string m_strConcentrationUnit;
        /// <summary>
        /// In RDO mode the tests expect the concentration value and unit copied here as well.
        /// </summary>
        public string m_fCurrentValue;
        public string m_strCurrentUnit;
        public string m_strSaturationValue;
        public string m_strSaturationUnit;
        public string m_fPressureValue;
        public string m_strPressureUnit;
        public string m_BarofPressureValue;
        public string m_BarostrPressureUnit;
        public string m_fSalinityValue;
        public string m_strSalinityUnit;
        /// <summary>
        /// Left null when an AS81 reply is parsed under id 251, per the tests.
        /// </summary>
        public string m_fOffsetValue;
        public string m_strOffsetUnit;
        public string m_strChannel;
    }

    /// <summary>
    /// In absolute mode the tests expect the offset to default to 0.0 mV; in relative mode it comes
    /// from the reply.
    /// </summary>
    public class mVMeasData
    {
        public string m_strSampleId;
        public string m_strMode;
        public string m_fmVValue;
        public string m_strmVUnit;
        public string m_fTempValue;
        public string m_strTempUnit;
        public string m_fOffsetValue;
        public string m_strOffsetUnit;
        public int m_LastIndex;
        public string m_strChannel;
    }

    public class IonMeasData
    {
        public string m_strMode;
        public string m_strSampleId;
        public string m_fIonValue;
        public string m_strIonUnit;
        public string m_fmVValue;
        public string m_strmVUnit;
        public string m_fTempValue;
        public string m_strTempUnit;
        public string m_strSlope;
        public string m_strStdNo;
        public int m_LastIndex;
        public string m_strChannel;
    }

    public class DOMeasData
    {
        public string m_strMode;
        public string m_strSampleId;
        public string m_fConcentrationValue;
        public string m_strConcentrationUnit;
        public string m_strSaturationValue;
        public string m_strSaturationUnit;
        public string m_fCurrentValue;
        public string m_strCurrentUnit;
        public string m_fTempValue;
        public string m_strTempUnit;
        public string m_fPressureValue;
        public string m_strPressureUnit;
        public string m_BarofPressureValue;
        public string m_BarostrPressureUnit;
        public string m_fSalinityValue;
        public string m_strSalinityUnit;
        /// <summary>
        /// Unlike pHMeasData, the slope value and unit are kept apart here, such as 97.0 and %.
        /// </summary>
        public string m_strSlopeValue;
        public string m_strSlopeUnitUnit;
        public string m_strChannel;
        public string m_strStdNo;
        public int m_LastIndex;
    }

    public class BODMeasData
    {
        public string m_strMode;
        public string m_strSampleId;
        public string m_fConcentrationValue;
        public string m_strConcentrationUnit;
        public string m_fCurrentValue;
        public string m_strCurrentUnit;
        public string m_fTempValue;
        public string m_strTempUnit;
        public string m_fPressureValue;
        public string m_strPressureUnit;
        public string m_fSalinityValue;
        public string m_strSalinityUnit;
        public string m_strChannel;
        public string m_strStdNo;
        public int m_LastIndex;
    }

    /// <summary>
    /// Adds no fields: OUR and SOUR replies use the BOD layout and differ only in record type.
    /// </summary>
    public class OURMeasData : BODMeasData
    {
    }

    public class SOURMeasData : BODMeasData
    {
    }

    /// <summary>
    /// m_strMode stays null for replies that start with the sample id.
    /// </summary>
    public class CondMeasData
    {
        public string m_strMode;
        public string m_strSampleId;
        public string m_fConductivityValue;
        public string m_strConductivityUnit;
        public string m_fConductanceValue;
        public string m_strConductanceUnit;
        public string m_fTempValue;
        public string m_strTempUnit;
        public string m_fTempCoeffValue;
        public string m_strTempCoeffUnit;
        public string m_fTempRefValue;
        public string m_strTempRefUnit;
        public string m_fCellConstValue;
        public string m_strCellConstUnit;
        public int m_LastIndex;
        public string m_fStdFactorValue;
        public string m_strChannel;
        public string m_strStdNo;
    }
}
