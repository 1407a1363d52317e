/*
 * Caches bonus values per property ID and condition flags for one owner. It drops every cached
 * entry for a property when the engine reports that property changed for this owner or for owner
 * 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Properties
{
    private List<PropertyValue> _effectiveValues = new List<PropertyValue>();

    int _owner = -1;

    public Properties(int owner)
    {
        _owner = owner;
        GameEngine.Instance.events.onPropertyValueChanged += OnPropertyValueChanged;
    }

    private void OnPropertyValueChanged(Events.PropertyValueChangedArgs args)
    {
        // Owner 0 counts as a change for every owner.
        if(args.Owner == _owner || args.Owner == 0)
        {
            // Collects the matches first, then removes them, so the list is not changed while it
            // is being indexed.
            List<PropertyValue> toRemove = new List<PropertyValue>();
            for(int i = 0; i < _effectiveValues.Count; i++)
            {
                if(_effectiveValues[i].PropertyID.Equals(args.PropertyID))
                {
                    toRemove.Add(_effectiveValues[i]);
                }
            }
            for(int i = 0; i < toRemove.Count; i++)
            {
                _effectiveValues.Remove(toRemove[i]);
            }
        }
    }

    /// <summary>
    /// Matches an entry whose condition bits are a subset of the requested ones. Example: stored A
    /// and requested A|B gives A|(A|B) = A|B, which is a match. On a miss it adds an entry with
    /// Value 0 and returns 0.
    /// </summary>
    public float EffectiveBonus(string propertyID, Effect.ConditionType condition = Effect.ConditionType.all)
    {
        PropertyValue value = null;
        for(int i = 0; i < _effectiveValues.Count; i++)
        {
            if(_effectiveValues[i].PropertyID.Equals(propertyID) && (_effectiveValues[i].Condition|condition) == condition)
            {
                value = _effectiveValues[i];
                break;
            }
        }

        if(value == null)
        {
            value = new PropertyValue()
            {
                PropertyID = propertyID,
                Condition = condition  
            };
            _effectiveValues.Add(value);
        }

        return value.Value;
    }

    private class PropertyValue
    {
        public string PropertyID;
        public Effect.ConditionType Condition;
        public float Value;
    }
}
