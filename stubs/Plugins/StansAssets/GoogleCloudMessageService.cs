// Stand-in for Stan's Assets' GoogleCloudMessageService (Android push): registration gives a token and fires the registration event on a later frame.
using System;

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService> {
	public string registrationId { get; private set; }

	public void InitPushNotifications() {
		PluginCalls.later(() => {
			registrationId = "gcm-" + Guid.NewGuid().ToString("N");
			dispatch("cloud_message_service_registration_recived");
		});
	}
}
