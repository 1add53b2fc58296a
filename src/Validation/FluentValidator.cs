using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ch.iterate.mountainduck.windows.Validation;

/// <summary>
/// Rules on an object's properties, declared with chained RuleFor calls. Validate checks them all
/// and keeps the messages of the failed ones per property.
/// </summary>
public class FluentValidator<T>
{
    private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
    private readonly List<(string Property, Func<T, bool> Valid, string Message)> rules = new List<(string, Func<T, bool>, string)>();

    /// <summary>
    /// Raised after Validate for every property whose rules were checked.
    /// </summary>
    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    public bool HasErrors => errors.Count > 0;

    /// <summary>
    /// The messages for one property, or for all when the name is null or empty.
    /// </summary>
    public IEnumerable<string> GetErrors(string property)
    {
        if (string.IsNullOrEmpty(property))
        {
            return errors.Values.SelectMany(e => e).ToList();
        }
        return errors.TryGetValue(property, out List<string> messages) ? messages : Enumerable.Empty<string>();
    }

    public void Validate(T instance)
    {
        errors.Clear();
        foreach (var rule in rules)
        {
            if (!rule.Valid(instance))
            {
                if (!errors.TryGetValue(rule.Property, out List<string> messages))
                {
                    errors[rule.Property] = messages = new List<string>();
                }
                messages.Add(rule.Message);
            }
        }
        foreach (string property in rules.Select(r => r.Property).Distinct())
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(property));
        }
    }

    public FluentValidator<T> RuleFor(string property, Func<T, bool> valid, string message)
    {
        rules.Add((property, valid, message));
        return this;
    }
}
