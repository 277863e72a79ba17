/*
 * Holds a notification's first line and body lines. Content keeps the sequence passed in without
 * copying, so a lazy sequence is enumerated again on each read.
 */
using System.Collections.Generic;

namespace Evrinor.Core.Models.Notifications
{
  public class NotificationContent
  {
    public string FirstLine { get; private set; }
    public IEnumerable<string> Content { get; private set; }

    public NotificationContent(string firstLine, IEnumerable<string> content)
    {
      FirstLine = firstLine;
      Content = content;
    }  
  }
}
