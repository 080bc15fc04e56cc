# felines.rb: the helpers that FeLines' test scripts (*.rbct) call. FeLinesRunner loads it beside
# Valbeza.FeLines.dll after defining `felines` (the FeLines object); each test defines
# `current_test` (its Valbeza::TestFramework::CustomerTest) before its script runs.

$line_number = -1

# The executioner puts SetLineNumber(n); before each statement it runs from a script.
def SetLineNumber(number)
  $line_number = number
end

# assert a == b: the runner finds the two sides in the script line and shows them when it fails.
def assert(condition)
  current_test.Assert(condition, $line_number)
end

def DescribeTest(description)
  current_test.DescribeTest(description)
end

def DescribeStep(description)
  current_test.DescribeStep(description)
end

def display(message, is_error = false)
  current_test.DisplayMessage(message.to_s, is_error)
end

def exit_test(message = "")
  current_test.ExitTest(message)
end

# Run after each script: its @instance variables (@author = "...") become the test's attributes.
def get_attributes
  for name in instance_variables
    current_test.SetAttribute(name.to_s.delete("@"), instance_variable_get(name).to_s)
  end
end

class Numeric
  def round_to(decimals)
    round(decimals)
  end

  # assert x.approx(y, n): x and y agree to n decimals (2 by default).
  def approx(other, decimals = 2)
    round_to(decimals) == other.round_to(decimals)
  end
end
