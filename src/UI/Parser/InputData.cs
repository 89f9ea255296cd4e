/*
 * Groups barcode input values and decoded result values into two structs whose fields are all
 * private.
 */
namespace LorsaNo.UI.Parser {
    struct InputData
    {
        byte[] barcodeValue;
        int barcodeSize;
        int barcodeType;
        bool isCrypted;
        string aRSAPubKey;
    }

    struct OutputData
    {
        int objectSize,
        serviceType,
        barcodeFormat;
        string barcodeTitle,
        providerId;
        bool isValid;
        byte[] decryptedValue;       

    }

}
