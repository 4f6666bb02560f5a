/*
 * Tests each validation rule's Validate on passing, failing and null input, then the And and Or
 * rules built from several child rules. On failure the composite rules set ValidationMessage to
 * the failing children's messages, in the order they were added, joined by a space. Null passes
 * the regex, bool and property-value rules but fails the length, value and date range rules once a
 * bound is set.
 */
using System;
using Ellaza.Framework.Common.Validation.Rules;
using Xunit;

namespace Ellaza.Framework.Common.Tests
{
    public class ValidationRuleTests
    {
        [Fact]
        public void EmptyValueRule()
        {
            var required = new EmptyValueValidationRule();
            Assert.True(required.Validate("x"));
            Assert.False(required.Validate(""));
            Assert.False(required.Validate(null));

            // Setting ValueRequired to false inverts the check: null passes and any non-empty
            // value fails.
            var forbidden = new EmptyValueValidationRule { ValueRequired = false };
            Assert.True(forbidden.Validate(null));
            Assert.False(forbidden.Validate("x"));
        }

        [Fact]
        public void LengthRangeRule()
        {
            var rule = new LenghtRangeValidationRule { MinLength = 2, MaxLength = 3 };
            Assert.True(rule.Validate("abc"));
            Assert.False(rule.Validate("abcd"));
            // With MinLength 2 a null value fails, but the next line shows that a rule with no
            // bounds set accepts null.
            Assert.False(rule.Validate(null));
            Assert.True(new LenghtRangeValidationRule().Validate(null));
        }

        [Fact]
        public void ValueRangeRule()
        {
            // String input is parsed as a number; "10" equals MaxValue and passes, so the bound is
            // inclusive, and "ten" fails to parse.
            var rule = new ValueRangeValidationRule { MinValue = 1, MaxValue = 10 };
            Assert.True(rule.Validate("10"));
            Assert.False(rule.Validate("11"));
            Assert.False(rule.Validate("ten"));
            Assert.False(rule.Validate(null));
        }

        [Fact]
        public void DateRangeRule()
        {
            var day = new DateTime(2020, 5, 10);
            // Both bounds are inclusive; a rule with neither bound rejects every date, and a date
            // written as a string fails even when only a minimum is set.
            Assert.True(new DateRangeValidationRule { MinDate = day, MaxDate = day }.Validate(day));
            Assert.False(new DateRangeValidationRule { MaxDate = day }.Validate(day.AddDays(1)));
            Assert.False(new DateRangeValidationRule { MinDate = day }.Validate(day.AddDays(-1)));
            Assert.False(new DateRangeValidationRule().Validate(day));
            Assert.False(new DateRangeValidationRule { MinDate = day }.Validate("2020-05-10"));
        }

        [Fact]
        public void RegexRule()
        {
            var rule = new RegexValidationRule { Pattern = "[0-9]+" };
            Assert.True(rule.Validate("123"));
            // "12a" fails even though it contains digits, so the pattern has to cover the whole
            // value.
            Assert.False(rule.Validate("12a"));
            Assert.True(rule.Validate(null));
        }

        [Fact]
        public void BoolAndPropertyValueRules()
        {
            var boolRule = new BoolValidationRule { RequiredBoolValue = true };
            Assert.True(boolRule.Validate(true));
            Assert.False(boolRule.Validate(false));
            // A null value is not compared with RequiredBoolValue and passes.
            Assert.True(boolRule.Validate(null));

            var valueRule = new PropertyValueValidationRule { PropertyValue = 5 };
            Assert.True(valueRule.Validate(5));
            Assert.False(valueRule.Validate(6));
            Assert.True(valueRule.Validate(null));
        }

        [Fact]
        public void AndRuleJoinsTheMessagesOfFailingRules()
        {
            var rule = new AndValidationRule();
            rule.Rules.Add(new EmptyValueValidationRule { ValidationMessage = "Required." });
            rule.Rules.Add(new RegexValidationRule { Pattern = "[0-9]+", ValidationMessage = "Digits only." });
            rule.Rules.Add(new LenghtRangeValidationRule { MinLength = 1, ValidationMessage = "Too short." });

            // For "" the regex rule adds no message, while the empty-value rule and the MinLength
            // 1 rule both fail, giving "Required. Too short.".
            Assert.True(rule.Validate("12"));
            Assert.False(rule.Validate(""));
            Assert.Equal("Required. Too short.", rule.ValidationMessage);

            // With ReturnAfterFirstError the rule stops at the first failure, so only that rule's
            // message is kept.
            rule.ReturnAfterFirstError = true;
            Assert.False(rule.Validate(""));
            Assert.Equal("Required.", rule.ValidationMessage);
        }

        [Fact]
        public void OrRulePassesWhenOneRulePasses()
        {
            var rule = new OrValidationRule();
            rule.Rules.Add(new EmptyValueValidationRule { ValueRequired = false, ValidationMessage = "Leave empty." });
            rule.Rules.Add(new RegexValidationRule { Pattern = "[0-9]+", ValidationMessage = "Or digits." });

            Assert.True(rule.Validate("12"));
            // "ab" is neither empty nor digits, so both children fail and both messages are
            // joined.
            Assert.False(rule.Validate("ab"));
            Assert.Equal("Leave empty. Or digits.", rule.ValidationMessage);
        }
    }
}
