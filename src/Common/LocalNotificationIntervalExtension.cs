/*
 * Converts a repeat interval into seconds; for example, Week is 7 × 24 × 3600 = 604800, and any
 * unlisted value gives 0.
 */
namespace Common {
  public static class LocalNotificationIntervalExtension {
    public static int ToPlatformValue(this LocalNotificationInterval value) {
      switch (value) {
        case LocalNotificationInterval.Week:
        return 604800;
        case LocalNotificationInterval.Day:
        return 86400;
        case LocalNotificationInterval.Hour:
        return 3600;
        case LocalNotificationInterval.Minute:
        return 60;
        case LocalNotificationInterval.Second:
        return 1;
        default:
        return 0;
      }
    }
  }
}
