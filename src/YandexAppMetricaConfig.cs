/// <summary>
/// Callback signature that receives a YandexAppMetricaConfig, named as a config-update handler.
/// </summary>
public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);
