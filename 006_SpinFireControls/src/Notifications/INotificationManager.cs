/*
 * Shows notification content; the area name, expiration time and click and close callbacks are all
 * optional.
 */
using System;

namespace SpinFire.Controls.Notifications
{
  public interface INotificationManager
  {
    void Show(object content, string areaName = "", TimeSpan? expirationTime = null, Action onClick = null, Action onClose = null);
  }
}
