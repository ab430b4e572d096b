/// <summary>
/// Error kinds for a device ID request, with explicit values from 0 to 2.
/// </summary>
public enum YandexAppMetricaRequestDeviceIDError
{
    UNKNOWN = 0,
    NETWORK = 1,
    INVALID_RESPONSE = 2,
}
