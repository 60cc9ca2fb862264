/*
 * Maps a stored ChargingRecord onto a flat transfer model, and carries the input for a
 * charging-fee query. FromChargingRecord builds a new ChargeBoxInfo from the record's charge-box
 * columns and attaches it. It then copies every other model field one to one, so only the box info
 * is a new object while the strings and numbers come straight from the record. Two identifier
 * slots let one session carry a second identifier, each slot with its own check-in and check-out
 * times.
 */
using System.Web;
using Renvavex.Entity;
using Renvavex.Entity.EVSEEnum;
using Renvavex.Entity.EVSERecord;
using Renvavex.Utility;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.EVSE
{
    public class ChargingRecordModel
    {
        public string chargingRecordID { get; set; }
        /// <summary>
        /// FromChargingRecord fills this from the record's flat charge-box columns rather than
        /// taking it as an object.
        /// </summary>
        public ChargeBoxInfo chargeBoxInfo { get; set; }
        public ConnectorType connectorType { get; set; }
        public string evccID { get; set; }

        public string membershipID { get; set; }
        public MembershipType membershipType { get; set; }
        public string membershipRecordID { get; set; }
        public string identifier { get; set; }
        public IdentifierType identifierType { get; set; }
        public string identifierCheckInAt { get; set; }
        public string identifierCheckOutAt { get; set; }
        public string identifier2 { get; set; }
        public IdentifierType identifierType2 { get; set; }
        public string identifierCheckInAt2 { get; set; }
        public string identifierCheckOutAt2 { get; set; } 
        public string chargingStartAt { get; set; }
        public string chargingEndAt { get; set; }
        /// <summary>
        /// Copied as given, not computed as chargingEndKWH minus chargingStartKWH.
        /// </summary>
        public double chargedKWH { get; set; }
        public double chargingStartPercent { get; set; }
        public double chargingEndPercent { get; set; }

        public double chargingStartKWH { get; set; }
        public double chargingEndKWH { get; set; }
        public RateType rateType { get; set; }
        public double rateUnitPrice { get; set; }
        /// <summary>
        /// The rate fields and requestAmount are copied side by side, and no line here derives the
        /// amount from units times price.
        /// </summary>
        public double rateUnits { get; set; }
        public double rateUnitPriceIdle { get; set; }
        public double rateUnitsIdle { get; set; }
        public double requestAmount { get; set; }
        /// <summary>
        /// Images are held inline as base64 text, so serializing a model with all three set can be
        /// large.
        /// </summary>
        public string base64ImgCheckIn { get; set; }
        public string base64ImgCheckOut { get; set; }
        public string base64ImgCrop { get; set; }
        public string parkingRecordID { get; set; }

        /// <summary>
        /// Dereferences r without a check, so a null record throws NullReferenceException.
        /// availableConnectorType and chargeBoxType on the new ChargeBoxInfo are not set, so they
        /// stay null and at their enum default.
        /// </summary>
        public static ChargingRecordModel FromChargingRecord(ChargingRecord r)
        {
            ChargingRecordModel m = new ChargingRecordModel();
            // A fresh ChargeBoxInfo is made on each call, so changing one result's box info never
            // touches another model.
            ChargeBoxInfo chargeBoxInfo = new ChargeBoxInfo();
            chargeBoxInfo.brand = r.chargeBoxBrand;
            chargeBoxInfo.localChargeBoxID = r.localChargeBoxID;
            chargeBoxInfo.uniqueChargeBoxID = r.uniqueChargeBoxID;
            chargeBoxInfo.slotID = r.slotID;
            chargeBoxInfo.chargeStationID = r.chargeStationID;
            chargeBoxInfo.capability = r.chargeBoxCapability;
            m.chargeBoxInfo = chargeBoxInfo;
            m.chargingRecordID = r.chargingRecordID;
            m.evccID = r.evccID;
            
            m.membershipRecordID = r.membershipRecordID; 
            m.connectorType = r.connectorType;
            m.membershipType = r.membershipType;
            
            m.membershipID = r.membershipID;
            m.membershipRecordID = r.membershipRecordID;
            m.identifier = r.identifier;
            m.identifierType = r.identifierType;
            m.identifierCheckInAt = r.identifierCheckInAt;
            m.identifierCheckOutAt = r.identifierCheckOutAt;
            m.identifier2 = r.identifier2;
            m.identifierType2 = r.identifierType2;
            m.identifierCheckInAt2 = r.identifierCheckInAt2;
            m.identifierCheckOutAt2 = r.identifierCheckOutAt2;

            
            m.chargedKWH = r.chargedKWH;
            m.chargingStartAt = r.chargingStartAt;
            m.chargingEndAt = r.chargingEndAt;
           
            m.chargingStartKWH = r.chargingStartKWH;
            m.chargingEndKWH = r.chargingEndKWH;


            m.chargingStartPercent = r.chargingStartPercent;
            m.chargingEndPercent = r.chargingEndPercent;
            
            m.requestAmount = r.requestAmount;
            m.rateType = r.rateType;
            m.rateUnits = r.rateUnits;
            m.rateUnitPrice = r.rateUnitPrice;
            m.rateUnitsIdle = r.rateUnitsIdle;
            m.rateUnitPriceIdle = r.rateUnitPriceIdle;
            m.base64ImgCheckIn = r.base64ImgCheckIn;
            m.base64ImgCheckOut = r.base64ImgCheckOut;
            m.base64ImgCrop = r.base64ImgCrop;
            m.parkingRecordID = r.parkingRecordID;
            return m; 
        }
    }

    public class QueryChargingFeeInput
    {
        public string identifier { get; set; }
        public IdentifierType identifierType { get; set; }
        
        /// <summary>
        /// This is a plain string, and nothing here parses or checks the cut-off time.
        /// </summary>
        public string identifierCheckInAfter { get; set; }
    }
  
}
